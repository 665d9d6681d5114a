using System.Collections;
using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// A collection of items, backed by a generic .NET collection.
    /// </summary>
    public abstract class SpcfCollection<T> : IEnumerable<T>
    {
        /// <summary>
        /// The items.
        /// </summary>
        protected readonly ICollection<T> mItems;

        /// <summary>
        /// Creates the collection over the given items.
        /// </summary>
        protected SpcfCollection(ICollection<T> items)
        {
            mItems = items;
        }

        /// <summary>
        /// Number of items.
        /// </summary>
        public int Size
        {
            get
            {
                return mItems.Count;
            }
        }

        /// <summary>
        /// True when the item is in the collection.
        /// </summary>
        public bool Contains(T item)
        {
            return mItems.Contains(item);
        }

        /// <summary>
        /// Adds the item.
        /// </summary>
        public void Add(T item)
        {
            mItems.Add(item);
        }

        /// <summary>
        /// Adds every item of the other collection.
        /// </summary>
        public void AddAll(SpcfCollection<T> items)
        {
            foreach (T item in items)
            {
                mItems.Add(item);
            }
        }

        /// <summary>
        /// Enumerates the items.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return mItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// An ordered collection of items reached by index.
    /// </summary>
    public abstract class SpcfList<T> : SpcfCollection<T>
    {
        /// <summary>
        /// The items in order.
        /// </summary>
        protected readonly List<T> mList;

        /// <summary>
        /// Creates the list over the given items.
        /// </summary>
        protected SpcfList(List<T> items) : base(items)
        {
            mList = items;
        }

        /// <summary>
        /// The item at the index.
        /// </summary>
        public T GetItem(int index)
        {
            return mList[index];
        }
    }
}
