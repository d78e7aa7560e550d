/*
 * Contract for a block element that holds inline children: children are added, inserted at an
 * index, or removed by instance or by index, and a collection-changed event reports each change;
 * it also has a line spacing.
 */
using System;
using Alsaren.IUS.Common.Args;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IParagraph : IBlockElement
    {
        /// <summary>
        /// 行间距
        /// </summary>
        float LineSpace { get; set; }

        event EventHandler<CollectionChangedArgs<IElement>> ElementsCollectionChanged;

        void RemoveElement(IElement element);
        void RemoveElement(int elementIndex);
        /// <summary>
        /// Adding and inserting accept only inline elements, while removal takes any IElement.
        /// </summary>
        void AddElement(IInLineElemnt element);
        void InsertElement(IInLineElemnt element, int index);
    }
}
