namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// The definition of a property of an entity type.
    /// </summary>
    public class SpcfAbstractPropertyDefinition : SpcfEntity
    {
        private readonly string mName;
        private readonly SpcfAbstractEntityType mAssociatedType;

        /// <summary>
        /// Creates the definition with its name and the entity type it refers to, if any.
        /// </summary>
        public SpcfAbstractPropertyDefinition(string name, SpcfAbstractEntityType associatedType = null) : base(null)
        {
            mName = name;
            mAssociatedType = associatedType;
        }

        /// <summary>
        /// The property's name.
        /// </summary>
        public string Name
        {
            get
            {
                return mName;
            }
        }

        /// <summary>
        /// The entity type the property refers to, or null.
        /// </summary>
        public SpcfAbstractEntityType AssociatedType
        {
            get
            {
                return mAssociatedType;
            }
        }
    }

    /// <summary>
    /// The property by which a composition child refers to its composition parent.
    /// </summary>
    public class SpcfCompositionPropertyDefinition : SpcfAbstractPropertyDefinition
    {
        /// <summary>
        /// Creates the definition with its name and the parent's type.
        /// </summary>
        public SpcfCompositionPropertyDefinition(string name, SpcfAbstractEntityType parentType) : base(name, parentType)
        {
        }
    }

    /// <summary>
    /// A property defined by a dynamic type.
    /// </summary>
    public class SpcfDynamicPropertyDefinition : SpcfAbstractPropertyDefinition
    {
        /// <summary>
        /// Creates the definition with its name and the entity type it refers to, if any.
        /// </summary>
        public SpcfDynamicPropertyDefinition(string name, SpcfAbstractEntityType associatedType = null) : base(name, associatedType)
        {
        }
    }
}
