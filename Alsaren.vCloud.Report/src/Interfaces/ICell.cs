/*
 * Contract for a table cell that is both an element and a template body: it holds a background,
 * sizing modes, borders and block removal, and raises events when its background or borders
 * change.
 */
using System;

// ReSharper disable ReviewBeforePublish.RequiresReview
// ReSharper disable ReviewBeforePublish.RequiresReview
// ReSharper disable ReviewBeforePublish.RequiresReview

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface ICell : IElement, IReportElement, IReportTemplateBody
    {
        RTColor Background { get; set; }

        WidthTypeEnum WidthType { get; set; }

        /// <summary>
        /// Height reuses the width enum, so both axes take the same sizing modes.
        /// </summary>
        WidthTypeEnum HeightType { get; set; }

        event EventHandler OnCellBackGroundChanged;

        Models.Borders Borders { get; }

        void ClearBlocks();

        event EventHandler OnBordersChanged;
    }
}
