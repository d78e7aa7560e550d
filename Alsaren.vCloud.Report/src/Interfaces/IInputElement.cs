/*
 * Contract for an element that takes input, can be made read-only and supplies a default value.
 */
using Alsaren.vCloud.Report.Models;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IInputElement : IElement, IReportElement
    {
        bool IsReadOnly { get; set; }

        IElementValue GetDefaultValue();
    }
}
