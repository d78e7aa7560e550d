/*
 * Text input element offering a list of string items, shown according to DisplayStyle.
 */
using System.Collections.Generic;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface ISingleSelected : ITextElement, IInputElement
    {
        SelectorDisplayStyle DisplayStyle { get; set; }
        List<string> Items { get; set; }
    }
}
