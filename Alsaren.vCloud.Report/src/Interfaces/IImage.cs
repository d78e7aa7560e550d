/*
 * Contract for an inline image element with a stretch mode and explicit width and height.
 */
namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IImage : IInLineElemnt, IElement, IReportElement
    {
        ImageStretch Stretch { get; set; }

        double Width { get; set; }

        double Height { get; set; }
    }
}
