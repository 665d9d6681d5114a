using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// A list backed by an array.
    /// </summary>
    public class SpcfArrayList<T> : SpcfList<T>
    {
        private SpcfArrayList() : base(new List<T>())
        {
        }

        /// <summary>
        /// Creates an empty list.
        /// </summary>
        public static SpcfArrayList<T> CreateInstance()
        {
            return new SpcfArrayList<T>();
        }

        /// <summary>
        /// Creates an empty list of another item type.
        /// </summary>
        public static SpcfArrayList<U> CreateInstance<U>()
        {
            return SpcfArrayList<U>.CreateInstance();
        }

        /// <summary>
        /// Inserts the item at the index.
        /// </summary>
        public void Add(int index, T item)
        {
            mList.Insert(index, item);
        }

        /// <summary>
        /// Copies the items into the given array, from its start.
        /// </summary>
        public void ToArray(T[] array)
        {
            mList.CopyTo(array);
        }
    }
}
