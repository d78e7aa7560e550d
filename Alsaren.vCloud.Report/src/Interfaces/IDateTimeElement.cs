/*
 * Contract for an inline input text element that shows a date or time through a format string.
 */
namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IDateTimeElement : ITextElement, IInLineElemnt, IElement, IReportElement, IInputElement
    {
        string DateTimeFormat { get; set; }

        bool IsRealTime { get; set; }

        bool ShowEnabled { get; set; }
    }
}
