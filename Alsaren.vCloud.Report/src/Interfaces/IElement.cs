/*
 * Contract that every report element adds on top of IReportElement: an index, a parent, a tag and
 * a measure tag, alignment, a margin and a fixed ElementType, with operations to clone, reach the
 * owning document, walk ancestors, test visibility in a report, delete and undelete, copy
 * properties from another element, and signal property changes.
 */
using System;
using System.Collections.Generic;
using Alsaren.vCloud.Report.Models;

// ReSharper disable ReviewBeforePublish.RequiresReview
namespace Alsaren.vCloud.Report.Interfaces
{

    // ReSharper disable once InconsistentNaming
    public interface IElement : IReportElement
    {
        int Index { get; set; }
        /// <summary>
        /// The parent is typed as IReportElement, so it need not be an IElement.
        /// </summary>
        IReportElement Parent { get; set; }

        ElementTag Tag { get; set; }

        MeasureTag MeasureTag { get; set; }

        HorizontalLayout HorizontalAlignment { get; set; }

        VerticalLayout VerticalAlignment { get; set; }

        RTThickness Margin { get; set; }

        ElementType ElementType { get; }

        ReportTemplateDocument GetReportTemplateDocument();
        IElement Clone();
        ElementTag GetFetusTag();

        /// <summary>
        /// 获取逻辑树，从当前元素向上直到根节点
        /// </summary>
        /// <returns></returns>
        IEnumerable<IElement> GetLogicalAncestry();

        /// <summary>
        /// 此 <see cref="IElement"/> 是否可见于指定报告
        /// </summary>
        /// <returns></returns>
        bool IsVisibleIn(ReportInfo reportInfo);

        void Delete();

        void UnDelete(bool? isHeader, int originalIndex);

        void UpdateElementProperty(IElement element);

        event EventHandler OnElementPropertyChanged;
    }
}
