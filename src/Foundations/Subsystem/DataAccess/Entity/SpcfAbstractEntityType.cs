using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// A static entity type, abstract or not: its name, its property definitions in order and its relations to other types.
    /// </summary>
    public class SpcfAbstractEntityType : SpcfEntity
    {
        private readonly string mName;
        private readonly SpcfArrayList<SpcfAbstractPropertyDefinition> mPropertyDefinitions =
            SpcfArrayList<SpcfAbstractPropertyDefinition>.CreateInstance();
        private SpcfAbstractEntityType mSpecializedType;
        private SpcfAbstractEntityType mExtendedType;

        /// <summary>
        /// Creates the type with its name.
        /// </summary>
        public SpcfAbstractEntityType(string name) : base(null)
        {
            mName = name;
        }

        /// <summary>
        /// The type's name.
        /// </summary>
        public string TypeName()
        {
            return mName;
        }

        /// <summary>
        /// The type's property definitions, in order.
        /// </summary>
        public SpcfArrayList<SpcfAbstractPropertyDefinition> PropertyDefinitions
        {
            get
            {
                return mPropertyDefinitions;
            }
        }

        /// <summary>
        /// The base type this type specializes, or null.
        /// </summary>
        public SpcfAbstractEntityType SpecializedType
        {
            get
            {
                return mSpecializedType;
            }
            set
            {
                mSpecializedType = value;
            }
        }

        /// <summary>
        /// The type this extension type extends; null unless it is an extension.
        /// </summary>
        public SpcfAbstractEntityType ExtendedType
        {
            get
            {
                return mExtendedType;
            }
            set
            {
                mExtendedType = value;
            }
        }

        /// <summary>
        /// True when the type extends another type.
        /// </summary>
        public bool IsExtension()
        {
            return ExtendedType != null;
        }

        /// <summary>
        /// The property by which an instance refers to its composition parent, or null.
        /// </summary>
        public SpcfCompositionPropertyDefinition CompositionParentPropertyDefinition
        {
            get
            {
                foreach (SpcfAbstractPropertyDefinition definition in mPropertyDefinitions)
                {
                    if (definition is SpcfCompositionPropertyDefinition)
                    {
                        return (SpcfCompositionPropertyDefinition)definition;
                    }
                }
                return null;
            }
        }
    }
}
