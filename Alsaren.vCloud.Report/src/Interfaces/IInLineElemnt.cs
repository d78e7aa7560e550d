namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// An element that flows inside a paragraph, as opposed to a block element.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IInLineElemnt : IElement, IReportElement
    {
    }
}
