/*
 * Contract for a template body's ordered blocks: a read-only view, add, remove and insert by
 * index, a change event, and enumeration of elements.
 */
using System;
using System.Collections.Generic;
using Alsaren.IUS.Common.Args;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IReportTemplateBody
    {
        event EventHandler<CollectionChangedArgs<IBlockElement>> BlocksCollectionChanged;
        IReadOnlyList<IBlockElement> Blocks { get; }

        void AddBlock(IBlockElement block);
        void RemoveBlock(IBlockElement block);
        void InsertBlock(IBlockElement block, int index);
        IEnumerable<IElement> GetAllElements();
    }
}
