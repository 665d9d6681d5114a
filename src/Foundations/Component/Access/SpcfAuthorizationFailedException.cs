using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.Component.Access
{
    /// <summary>
    /// Thrown when the caller is not authorized for an operation.
    /// </summary>
    public class SpcfAuthorizationFailedException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfAuthorizationFailedException(string message) : base(message)
        {
        }
    }
}
