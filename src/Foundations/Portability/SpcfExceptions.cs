using System;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// Thrown when a required argument is null.
    /// </summary>
    public class SpcfArgumentNullException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception for the named parameter.
        /// </summary>
        public SpcfArgumentNullException(string paramName, int code, int subCode, int moduleId)
            : base("Argument '" + paramName + "' must not be null.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfArgumentNullException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when an operation is not valid for the state or input given.
    /// </summary>
    public class SpcfInvalidOperationException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfInvalidOperationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when an argument is outside its allowed range.
    /// </summary>
    public class SpcfArgumentOutOfRangeException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception for the named parameter and its value.
        /// </summary>
        public SpcfArgumentOutOfRangeException(string paramName, string value, int code, int subCode, int moduleId)
            : base("Argument '" + paramName + "' is out of range: " + value + ".")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfArgumentOutOfRangeException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when the program is in a state that does not allow the operation.
    /// </summary>
    public class SpcfIllegalStateException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message and its cause.
        /// </summary>
        public SpcfIllegalStateException(string message, Exception inner, int code, int subCode, int moduleId)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfIllegalStateException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when an argument is not acceptable.
    /// </summary>
    public class SpcfIllegalArgumentException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfIllegalArgumentException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when an object can't be cast to the type asked for.
    /// </summary>
    public class SpcfClassCastException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfClassCastException(string message) : base(message)
        {
        }
    }
}
