using System;
using System.Text;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions
{
    /// <summary>
    /// Formats exceptions as text.
    /// </summary>
    public sealed class SpcfExceptionTextFormatter
    {
        private SpcfExceptionTextFormatter()
        {
        }

        /// <summary>
        /// Creates a formatter.
        /// </summary>
        public static SpcfExceptionTextFormatter CreateInstance()
        {
            return new SpcfExceptionTextFormatter();
        }

        /// <summary>
        /// The type and message of the exception and of each inner one.
        /// </summary>
        public string FormatException(Exception exception)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                if (e != exception)
                {
                    text.Append(" ---> ");
                }
                text.Append(e.GetType().FullName).Append(": ").Append(e.Message);
            }
            return text.ToString();
        }
    }
}
