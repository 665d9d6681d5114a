using System;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// A unique identifier with value equality.
    /// </summary>
    public sealed class SpcfUniqueId
    {
        private readonly string mValue;

        private SpcfUniqueId(string value)
        {
            mValue = value;
        }

        /// <summary>
        /// Creates a new random identifier.
        /// </summary>
        public static SpcfUniqueId GenerateRandomUniqueId()
        {
            return new SpcfUniqueId(Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// True when the other object is an identifier with the same text.
        /// </summary>
        public override bool Equals(object obj)
        {
            SpcfUniqueId other = obj as SpcfUniqueId;
            return other != null && mValue.Equals(other.mValue);
        }

        /// <summary>
        /// Hash code of the identifier's text.
        /// </summary>
        public override int GetHashCode()
        {
            return mValue.GetHashCode();
        }

        /// <summary>
        /// The identifier's text.
        /// </summary>
        public override string ToString()
        {
            return mValue;
        }
    }
}
