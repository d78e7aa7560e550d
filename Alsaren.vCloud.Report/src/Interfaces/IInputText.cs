namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// Text field whose value the user fills in.
    /// </summary>
    public interface IInputText : ITextElement, IInLineElemnt, IElement, IReportElement, IInputElement
    {
    }
}
