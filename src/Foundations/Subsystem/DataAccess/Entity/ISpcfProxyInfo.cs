using System;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// Answers about the proxies an ORM may hand out in place of entities.
    /// </summary>
    public interface ISpcfProxyInfo
    {
        /// <summary>
        /// The type of the object, or of the object a proxy stands for.
        /// </summary>
        Type GetActualType(Object obj);

        /// <summary>
        /// The object a proxy stands for, or the object itself.
        /// </summary>
        Object GetActualObject(Object obj);

        /// <summary>
        /// True when the object is initialized or no proxy.
        /// </summary>
        bool IsInitialized(Object obj);

        /// <summary>
        /// True when the exception comes from loading a lazy property.
        /// </summary>
        bool IsLazyInitializationException(Exception e);
    }
}
