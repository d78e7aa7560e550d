using System.Collections.Generic;

namespace Alsaren.vCloud.Report.Interfaces
{
    // ReSharper disable once InconsistentNaming
    public interface IBlockElement : IElement,IReportElement
    {
        /// <summary>
        ///     子元素集合
        /// </summary>
        IReadOnlyList<IElement> Elements { get; }
    }
}
