using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// A key and its value.
    /// </summary>
    public class SpcfPair<K, V>
    {
        private readonly K mKeyItem;
        private readonly V mValueItem;

        /// <summary>
        /// Creates the pair.
        /// </summary>
        public SpcfPair(K key, V value)
        {
            mKeyItem = key;
            mValueItem = value;
        }

        /// <summary>
        /// The key.
        /// </summary>
        public K KeyItem
        {
            get
            {
                return mKeyItem;
            }
        }

        /// <summary>
        /// The value.
        /// </summary>
        public V ValueItem
        {
            get
            {
                return mValueItem;
            }
        }
    }

    /// <summary>
    /// Steps through items one by one.
    /// </summary>
    public interface ISpcfIterator<T>
    {
        /// <summary>
        /// True while an item is left.
        /// </summary>
        bool HasNext();

        /// <summary>
        /// The next item.
        /// </summary>
        T Next();
    }

    /// <summary>
    /// Iterator over an enumerable.
    /// </summary>
    internal sealed class SpcfIterator<T> : ISpcfIterator<T>
    {
        private readonly IEnumerator<T> mEnumerator;
        private bool mHasNext;

        internal SpcfIterator(IEnumerable<T> items)
        {
            mEnumerator = items.GetEnumerator();
            mHasNext = mEnumerator.MoveNext();
        }

        public bool HasNext()
        {
            return mHasNext;
        }

        public T Next()
        {
            T item = mEnumerator.Current;
            mHasNext = mEnumerator.MoveNext();
            return item;
        }
    }
}
