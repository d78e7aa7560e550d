using System;
using System.Collections.Generic;

namespace Alsaren.IUS.Common.Args
{
    /// <summary>
    /// Items removed from and added to a collection by one change. Either list may be null when
    /// the change only added or only removed.
    /// </summary>
    public class CollectionChangedArgs<T> : EventArgs
    {
        public IList<T> RemovedItems { get; }

        public IList<T> AddedItems { get; }

        public CollectionChangedArgs(IList<T> removedItems, IList<T> addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }
    }

    public delegate void CollectionChangedEventHandler<T>(object sender, CollectionChangedArgs<T> e);
}
