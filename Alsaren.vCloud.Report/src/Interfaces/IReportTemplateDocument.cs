/*
 * Contract for a whole report template. It combines the element Id and block body with header and
 * footer block lists, page size and padding, tags, and sets of customizations. Header and Footer
 * are exposed as read-only lists, and separate Add, Remove and Insert methods change them. The
 * Raise methods let callers fire the page size, height and current element events. Saving goes
 * through a serializer the caller passes in, to a file path or a stream.
 */
using System;
using System.Collections.Generic;
using Alsaren.IUS.Common.Args;
using Alsaren.vCloud.Report.Models;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IReportTemplateDocument : IReportElement, IReportTemplateBody
    {
        event EventHandler PageSizeChanged;
        event EventHandler HeightChanged;
        event EventHandler<IElement> CurrentElementChanged;
        event EventHandler<CollectionChangedArgs<IBlockElement>> HeadersCollectionChanged;
        event EventHandler<CollectionChangedArgs<IBlockElement>> FootersCollectionChanged;

        DateTime UpdateTime { get; set; }
        bool IsCustom { get; set; }

        string Author { get; }
        string Name { get; set; }
        RTThickness PagePadding { get; set; }
        RTPageSize PageSize { get; set; }
        double HeaderDistance { get; set; }
        double FooterDistance { get; set; }
        /// <summary>
        /// Nullable, unlike HeaderDistance and FooterDistance, so a header or footer height can be
        /// left without a value.
        /// </summary>
        double? HeaderHeight { get; set; }
        double? FooterHeight { get; set; }
        Dictionary<string, ElementTag> Tags { get; }
        IReadOnlyList<IBlockElement> Header { get; }
        IReadOnlyList<IBlockElement> Footer { get; }
        double BaseFontSize { get; set; }
        bool InvertColor { get; set; }
        string Version { get; set; }
        Dictionary<string, Dictionary<string, string>> CustomizeTranslation { get; set; }
        HashSet<string> CustomizeComments { get; set; }
        HashSet<string> CustomizeReportComments { get; set; }
        HashSet<CustomizeCalculation> CustomizeCalculations { get; set; }

        /// <summary>
        /// Both overloads take the serializer as an argument, so the document itself fixes no
        /// storage format.
        /// </summary>
        void Save(string filePath, IReportTemplateSerializer reportTemplateSerializer);
        void Save(System.IO.Stream stream, IReportTemplateSerializer reportTemplateSerializer);
        void AddFooterBlock(IBlockElement block);
        void RemoveFooterBlock(IBlockElement block);
        void AddHeaderBlock(IBlockElement block);
        void RemoveHeaderBlock(IBlockElement block);
        void AddTag(ElementTag tag);
        void RemoveTag(ElementTag tag);
        IEnumerable<ElementTag> GetAllTags();
        void RaiseCurrentElementChanged(IElement element);
        void RaisePageSizeChanged();
        void RaiseHeightChanged();
        /// <summary>
        /// The index follows the same insert-at-position pattern as InsertBlock on the body.
        /// </summary>
        void InsertHeaderBlock(IBlockElement block, int index);
        void InsertFooterBlock(IBlockElement block, int index);
        double GetPageClientWidth();
        double GetPageClientHeight();
        void UpdateElementProperty(IReportTemplateDocument reportTemplateDocument);
    }
}
