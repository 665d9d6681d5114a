using System;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// A concrete, persisting entity type.
    /// </summary>
    public class SpcfEntityType : SpcfAbstractEntityType
    {
        private readonly Type mEntityClass;

        /// <summary>
        /// Creates the type with its name and the .NET class of its instances.
        /// </summary>
        public SpcfEntityType(string name, Type entityClass) : base(name)
        {
            mEntityClass = entityClass;
        }

        /// <summary>
        /// The .NET class of the type's instances; null for dynamic types.
        /// </summary>
        public Type EntityClass
        {
            get
            {
                return mEntityClass;
            }
        }
    }
}
