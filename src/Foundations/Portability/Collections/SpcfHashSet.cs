using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// A set of distinct items.
    /// </summary>
    public class SpcfHashSet<T> : SpcfCollection<T>
    {
        private SpcfHashSet() : base(new HashSet<T>())
        {
        }

        /// <summary>
        /// Creates an empty set.
        /// </summary>
        public static SpcfHashSet<T> CreateInstance()
        {
            return new SpcfHashSet<T>();
        }
    }
}
