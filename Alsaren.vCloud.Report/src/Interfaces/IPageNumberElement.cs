namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// 页码
    /// </summary>
    public interface IPageNumberElement : ITextElement, IInLineElemnt, IElement, IReportElement
    {
        /// <summary>
        /// 页码风格
        /// </summary>
        PageNumberStyle PageNumberStyle { get; set; }
    }
}
