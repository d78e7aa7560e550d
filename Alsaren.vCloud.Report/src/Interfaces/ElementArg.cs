/*
 * Event data carrying a current index and a maximum index, both stored exactly as passed, with no
 * check that index stays within maxIndex.
 */
using System;

namespace Alsaren.vCloud.Report.Interfaces
{
    public class ElementArg : EventArgs
    {
        /// <summary>
        /// 目前參數索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 最大參數索引
        /// </summary>
        public int MaxIndex { get; set; }

        public ElementArg(int index, int maxIndex)
        {
            Index = index;
            MaxIndex = maxIndex;
        }
    }
}
