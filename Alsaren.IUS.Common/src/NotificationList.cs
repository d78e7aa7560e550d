/*
 * Wraps a List<T> and reports every add, insert, remove, clear and value-changing index set to an
 * optional callback as a pair of removed and added item lists. Reverse, Sort and TrimExcess only
 * reorder or resize, so they raise no event. LockOnCollectionChanged hands out one shared, counted
 * locker. While it is open, events are queued in the locker's Args instead of being delivered.
 * When the last Dispose brings the counter to zero, the queue is merged into a single event, with
 * items that were both added and removed cancelling out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsaren.IUS.Common.Args;

namespace Alsaren.IUS.Common
{
    [Serializable]
    public class NotificationList<T> : IList<T>, INotificationList<T>
    {
        protected const int DefaultCapacity = 4;
        private readonly CollectionChangedEventHandler<T> _collectionChangedCallback;
        /// <summary>
        /// Non-null only while a LockOnCollectionChanged scope is open; OnCollectionChanged checks
        /// it to decide between queueing and calling back.
        /// </summary>
        private CollectionChangedLocker _locker;

        public NotificationList(CollectionChangedEventHandler<T> collectionChangedCallback = null,
            int capacity = DefaultCapacity)
        {
            // Zero is accepted and gives an empty backing list that grows on first add.
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity", "capacity less than zero");
            }

            this._collectionChangedCallback = collectionChangedCallback;
            this.Items = new List<T>(capacity);
        }

        public NotificationList(IEnumerable<T> collection, CollectionChangedEventHandler<T> collectionChangedCallback = null)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            this.Items = new List<T>(collection);
            this._collectionChangedCallback = collectionChangedCallback;
            // The callback field is set before this call, so it receives the initial contents as
            // one added batch. The live Items list itself is passed, not a copy. A derived
            // override of OnCollectionChanged runs here before the derived constructor body.
            OnCollectionChanged(null, Items);
        }

        protected List<T> Items { get; private set; }

        #region IList implementation

        public void Add(T item)
        {
            Items.Add(item);
            OnCollectionChanged(null, new List<T>(1) {item});
        }

        public void AddRange(IEnumerable<T> collection)
        {
            // Goes through InsertRange at the end index, so the whole batch is reported as one
            // event rather than one per item.
            InsertRange(Count, collection);
        }

        public void Clear()
        {
            // An empty list raises no event; the snapshot is taken before Items.Clear so the
            // removed items can still be reported.
            if (Items.Count > 0)
            {
                var removed = Items.ToList();
                Items.Clear();
                OnCollectionChanged(removed, null);
            }
        }

        public bool Contains(T item)
        {
            return Items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            Items.CopyTo(array, arrayIndex);
        }

        public bool Exists(Predicate<T> match)
        {
            return Items.Exists(match);
        }

        public T Find(Predicate<T> match)
        {
            return Items.Find(match);
        }

        public IEnumerable<T> FindAll(Predicate<T> match)
        {
            return Items.FindAll(match);
        }

        public int FindIndex(Predicate<T> match)
        {
            return Items.FindIndex(match);
        }

        public int FindIndex(int startIndex, int count, Predicate<T> match)
        {
            return Items.FindIndex(startIndex, count, match);
        }

        public void ForEach(Action<T> action)
        {
            Items.ForEach(action);
        }

        public int IndexOf(T item)
        {
            return Items.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            Items.Insert(index, item);
            OnCollectionChanged(null, new List<T>(1) {item});
        }

        public void InsertRange(int index, IEnumerable<T> collection)
        {
            // The sequence is materialised once, so the same items are both inserted and reported
            // even if enumerating it twice would differ. An empty sequence still raises an event,
            // with an empty added list.
            var list = collection.ToList();
            Items.InsertRange(index, list);
            OnCollectionChanged(null, list);
        }

        public bool Remove(T item)
        {
            // List<T>.Remove drops only the first equal element; the event reports the argument
            // item, and only when something was actually removed.
            var result = Items.Remove(item);
            if (result)
            {
                OnCollectionChanged(new List<T>(1) {item}, null);
            }

            return result;
        }

        public void RemoveAt(int index)
        {
            // Checked explicitly because the element must be read before removal in order to
            // report it.
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            var removedItem = Items[index];
            Items.RemoveAt(index);
            OnCollectionChanged(new List<T>(1) {removedItem}, null);
        }

        public void Reverse()
        {
            Items.Reverse();
        }

        public void Reverse(int index, int count)
        {
            Items.Reverse(index, count);
        }

        public void Sort()
        {
            Items.Sort();
        }

        public void Sort(IComparer<T> comparer)
        {
            Items.Sort(comparer);
        }

        public void Sort(Comparison<T> comparison)
        {
            Items.Sort(comparison);
        }

        public void Sort(int index, int count, IComparer<T> comparer)
        {
            Items.Sort(index, count, comparer);
        }

        public T[] ToArray()
        {
            return Items.ToArray();
        }

        public void TrimExcess()
        {
            Items.TrimExcess();
        }

        #endregion

        /// <summary>
        /// Args are built even without a callback; with one, they are either queued on the open
        /// locker or delivered synchronously with this list as sender.
        /// </summary>
        protected virtual void OnCollectionChanged(IList<T> removed, IList<T> added)
        {
            var args = new CollectionChangedArgs<T>(removed, added);
            if (_collectionChangedCallback != null)
            {
                if (_locker != null)
                {
                    _locker.Args.Add(args);
                }
                else
                {
                    _collectionChangedCallback(this, args);
                }
            }
        }

        /// <summary>
        /// The first call creates a locker whose constructor sets Counter to 1; nested calls bump
        /// the counter and return the same instance, so each call needs its own Dispose. For
        /// example, two calls give Counter 2, the first Dispose leaves 1 and returns, and the
        /// second flushes.
        /// </summary>
        public IDisposable LockOnCollectionChanged()
        {
            if (_locker != null)
            {
                _locker.Counter++;
            }
            else
            {
                _locker = new CollectionChangedLocker(this);
            }

            return _locker;
        }

        #region IList<T> implementation

        public int Count
        {
            get { return Items.Count; }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Forwards to the public indexer so that setting through IList&lt;T&gt; also notifies.
        /// </summary>
        T IList<T>.this[int index]
        {
            get { return this[index]; }
            set { this[index] = value; }
        }
        #endregion

        #region INotificationList<T> implementation

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// Exposes only a getter, so holders of INotificationList&lt;T&gt; cannot replace elements
        /// through it.
        /// </summary>
        T INotificationList<T>.this[int index]
        {
            get
            {
                return this[index];
            }
        }

        #endregion

        #region IEnumerable implementation

        /// <summary>
        /// Enumerates the backing list directly, so changing the list during enumeration makes
        /// List&lt;T&gt;'s enumerator throw.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        #endregion

        #region public  T this[int index]
        public T this[int index]
        {
            get { return Items[index]; }
            set
            {
                // Only the upper bound is checked here; a negative index is rejected by the
                // Items[index] read below.
                if (index >= Count)
                {
                    throw new ArgumentOutOfRangeException("index", string.Format("index out of range[0-{0}]", Count));
                }

                // Assigning a value equal to the current one raises nothing; a real change is
                // reported as one removed and one added item.
                if (!Equals(Items[index], value))
                {
                    var removed = Items[index];
                    Items[index] = value;
                    OnCollectionChanged(new List<T>(1) {removed}, new List<T>(1) {value});
                }
            }
        }
        #endregion

        [Serializable]
        public class CollectionChangedLocker : IDisposable
        {
            /// <summary>
            /// Cleared at the end of the flush so any further Dispose call returns immediately.
            /// </summary>
            private NotificationList<T> _owner;

            public CollectionChangedLocker(NotificationList<T> owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }

                this._owner = owner;
                this.Args = new List<CollectionChangedArgs<T>>();
                Counter++;
            }

            public List<CollectionChangedArgs<T>> Args { get; private set; }

            public int Counter { get; set; }

            public void Dispose()
            {
                if (_owner == null)
                {
                    return;
                }

                Counter--;
                if (Counter > 0)
                {
                    return;
                }

                // Even when nothing is delivered, the cleanup below still runs, so the owner
                // always leaves locked mode.
                if (_owner._collectionChangedCallback != null && Args.Count > 0)
                {
                    var addList = new List<T>();
                    var removeList = new List<T>();
                    foreach (var arg in Args)
                    {
                        if (arg.AddedItems != null)
                        {
                            addList.AddRange(arg.AddedItems);
                        }

                        if (arg.RemovedItems != null)
                        {
                            removeList.AddRange(arg.RemovedItems);
                        }
                    }
                    var added = addList.ToList();
                    // Each removed item that also appears in added takes one equal occurrence out
                    // of added and is itself dropped. For example, queued Add(a), Remove(a),
                    // Add(b) give addList [a, b] and removeList [a], which results in removed []
                    // and added [b].
                    var removed = removeList.Where(x => !added.Remove(x)).ToList();

                    // If every change cancelled out, the callback is not called at all.
                    if (added.Count > 0 || removed.Count > 0)
                    {
                        _owner._collectionChangedCallback(_owner,
                            new CollectionChangedArgs<T>(removed, added));
                    }
                }
                Args.Clear();
                // Detaching lets later changes notify immediately and makes the next lock create a
                // fresh locker.
                _owner._locker = null;
                _owner = null;
            }
        }
    }
}
