using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// A map of keys to values, in the order the keys were first added.
    /// </summary>
    public abstract class SpcfMap<K, V>
    {
        /// <summary>
        /// The entries.
        /// </summary>
        protected readonly Dictionary<K, V> mItems = new Dictionary<K, V>();

        /// <summary>
        /// A list of the values.
        /// </summary>
        public SpcfList<V> ValueList
        {
            get
            {
                return ToList(mItems.Values);
            }
        }

        /// <summary>
        /// Copies the items into a new list.
        /// </summary>
        protected static SpcfList<T> ToList<T>(IEnumerable<T> items)
        {
            SpcfArrayList<T> list = SpcfArrayList<T>.CreateInstance();
            foreach (T item in items)
            {
                list.Add(item);
            }
            return list;
        }
    }

    /// <summary>
    /// A map of keys to values, backed by a hash table.
    /// </summary>
    public class SpcfHashMap<K, V> : SpcfMap<K, V>
    {
        private SpcfHashMap()
        {
        }

        /// <summary>
        /// Creates an empty map.
        /// </summary>
        public static SpcfHashMap<K, V> CreateInstance()
        {
            return new SpcfHashMap<K, V>();
        }

        /// <summary>
        /// Creates an empty map of other key and value types.
        /// </summary>
        public static SpcfHashMap<K2, V2> CreateInstance<K2, V2>()
        {
            return SpcfHashMap<K2, V2>.CreateInstance();
        }

        /// <summary>
        /// Puts the value under the key, replacing any value the key had.
        /// </summary>
        public void Add(K key, V value)
        {
            mItems[key] = value;
        }

        /// <summary>
        /// The value under the key, or the default when the key is absent.
        /// </summary>
        public V GetItem(K key)
        {
            V value;
            mItems.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// True when the key is present.
        /// </summary>
        public bool ContainsKey(K key)
        {
            return mItems.ContainsKey(key);
        }

        /// <summary>
        /// Number of entries.
        /// </summary>
        public int Size
        {
            get
            {
                return mItems.Count;
            }
        }

        /// <summary>
        /// An iterator over the entries as key-value pairs.
        /// </summary>
        public ISpcfIterator<SpcfPair<K, V>> Iterator
        {
            get
            {
                SpcfList<SpcfPair<K, V>> pairs = SpcfArrayList<SpcfPair<K, V>>.CreateInstance();
                foreach (KeyValuePair<K, V> entry in mItems)
                {
                    pairs.Add(new SpcfPair<K, V>(entry.Key, entry.Value));
                }
                return new SpcfIterator<SpcfPair<K, V>>(pairs);
            }
        }

        /// <summary>
        /// A list of the keys.
        /// </summary>
        public SpcfList<K> KeyList
        {
            get
            {
                return ToList(mItems.Keys);
            }
        }
    }
}
