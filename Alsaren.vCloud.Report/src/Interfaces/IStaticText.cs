/*
 * Inline text element holding fixed text plus an undo-ignore flag.
 */
namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IStaticText : ITextElement
    {
        string Text { get; set; }

        /// <summary>
        /// 是否将此文本框内的操作忽略在Undo堆栈中
        /// </summary>
        bool IgnoreUndo { get; set; }
    }
}
