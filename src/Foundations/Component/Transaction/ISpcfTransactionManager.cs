using System;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.Component.Transaction
{
    /// <summary>
    /// Begins, commits and rolls back transactions.
    /// </summary>
    public interface ISpcfTransactionManager
    {
        /// <summary>
        /// Begins a transaction.
        /// </summary>
        void Begin();

        /// <summary>
        /// Commits the transaction last begun.
        /// </summary>
        void Commit();

        /// <summary>
        /// Rolls back the open transaction.
        /// </summary>
        void Rollback();
    }

    /// <summary>
    /// Thrown by transaction handling; often wraps the exception that caused it.
    /// </summary>
    public class SpcfTransactionException : SpcfApplicationException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SpcfTransactionException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with a message and its cause.
        /// </summary>
        public SpcfTransactionException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
