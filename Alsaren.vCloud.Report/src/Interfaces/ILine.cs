/*
 * Inline line shape with a width and a border style.
 */
using Alsaren.vCloud.Report.Models;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface ILine : IShape, IInLineElemnt, IElement, IReportElement
    {
        double Width { get; set; }

        RTBorderStyle BorderStyle { get; set; }
    }
}
