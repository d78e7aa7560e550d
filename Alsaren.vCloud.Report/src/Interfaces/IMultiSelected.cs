using System.Collections.Generic;

namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// 多选列表
    /// </summary>
    public interface IMultiSelected : ITextElement, IInLineElemnt, IElement, IReportElement, IInputElement
    {
        /// <summary>
        /// 选项的展示方式
        /// </summary>
        SelectorDisplayStyle DisplayStyle { get; set; }

        /// <summary>
        /// 多选列表选项
        /// </summary>
        List<string> Items { get; set; }
    }
}
