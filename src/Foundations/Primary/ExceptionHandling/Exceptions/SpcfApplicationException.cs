using System;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions
{
    /// <summary>
    /// Base of all framework exceptions.
    /// </summary>
    public class SpcfApplicationException : Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfApplicationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with a message and its cause.
        /// </summary>
        public SpcfApplicationException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Wraps a failure in logic that was delegated to other code.
    /// </summary>
    public class SpcfDelegatedLogicException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfDelegatedLogicException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with a message and its cause.
        /// </summary>
        public SpcfDelegatedLogicException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Thrown when something is used before it was initialized.
    /// </summary>
    public class SpcfNotInitializedException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception for what is not initialized.
        /// </summary>
        public SpcfNotInitializedException(string what, int code, int subCode, int moduleId)
            : base(what + " is not initialized.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfNotInitializedException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when an initialization fails.
    /// </summary>
    public class SpcfInitializationFailureException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfInitializationFailureException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when a value has another type than the one expected.
    /// </summary>
    public class SpcfTypeMismatchException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfTypeMismatchException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when a validation fails.
    /// </summary>
    public class SpcfValidationException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfValidationException(string message) : base(message)
        {
        }
    }
}
