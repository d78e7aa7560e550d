/*
 * An inline image that is also an input element, with an optional border.
 */
namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IInputImage : IImage, IInLineElemnt, IElement, IReportElement, IInputElement
    {
        bool HasBorder { get; set; }
    }
}
