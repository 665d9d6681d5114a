using System.Text;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// Builds a string piece by piece.
    /// </summary>
    public sealed class SpcfStringBuilder
    {
        private readonly StringBuilder mBuilder = new StringBuilder();

        private SpcfStringBuilder()
        {
        }

        /// <summary>
        /// Creates an empty builder.
        /// </summary>
        public static SpcfStringBuilder CreateInstance()
        {
            return new SpcfStringBuilder();
        }

        /// <summary>
        /// Appends the text.
        /// </summary>
        public SpcfStringBuilder Append(string text)
        {
            mBuilder.Append(text);
            return this;
        }

        /// <summary>
        /// The text built so far.
        /// </summary>
        public override string ToString()
        {
            return mBuilder.ToString();
        }
    }
}
