/*
 * Table contract that adds only an auto-hide switch to everything IGrid defines.
 */
using Alsaren.IUS.Common.Args;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IRTTable : IGrid
    {
        /// <summary>
        /// 没有单元格时隐藏表格
        /// </summary>
        bool AutoHide { get; set; }
    }
}
