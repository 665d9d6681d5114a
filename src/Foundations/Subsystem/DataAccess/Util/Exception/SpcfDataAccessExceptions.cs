using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Exception
{
    /// <summary>
    /// Thrown when a model constraint is violated.
    /// </summary>
    public class SpcfModelConstraintException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfModelConstraintException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when a part of an entity that was not loaded is used.
    /// </summary>
    public class SpcfPartialLoadException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfPartialLoadException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when an entity was changed by someone else since it was read.
    /// </summary>
    public class SpcfStaleStateException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfStaleStateException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when the database fails.
    /// </summary>
    public class SpcfDatabaseException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfDatabaseException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when the data of a dynamic entity is not valid.
    /// </summary>
    public class SpcfDynamicEntityDataException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfDynamicEntityDataException(string message) : base(message)
        {
        }
    }
}
