// Stand-in for the persistence subsystem's metadata: every answer is computed from the entity types in the store.
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Collection;

namespace Intuit.Jalrato.Foundations.Stubs
{
    /// <summary>
    /// Metadata answers of the stand-in entity service.
    /// </summary>
    public partial class InMemoryEntityService
    {
        private IEnumerable<SpcfAbstractEntityType> Types
        {
            get
            {
                return mStore.Values.OfType<SpcfAbstractEntityType>();
            }
        }

        private IEnumerable<SpcfEntityType> StaticTypes
        {
            get
            {
                return Types.OfType<SpcfEntityType>().Where(type => !(type is SpcfDynamicEntityType));
            }
        }

        private IEnumerable<SpcfDynamicEntityType> DynamicTypes
        {
            get
            {
                return Types.OfType<SpcfDynamicEntityType>();
            }
        }

        /// <summary>
        /// True when any type is stored.
        /// </summary>
        public bool IsMetadataInitialized()
        {
            return Types.Any();
        }

        /// <summary>
        /// The stored type whose instances are of the class.
        /// </summary>
        public SpcfEntityType GetEntityType(Type c)
        {
            return Types.OfType<SpcfEntityType>().FirstOrDefault(type => type.EntityClass == c);
        }

        /// <summary>
        /// The stored type with the id.
        /// </summary>
        public SpcfAbstractEntityType GetEntityType(SpcfUniqueId id)
        {
            return Types.FirstOrDefault(type => type.Id.Equals(id));
        }

        /// <summary>
        /// The stored dynamic type with the id.
        /// </summary>
        public SpcfDynamicEntityType GetDynamicEntityTypeForUpdate(SpcfUniqueId id)
        {
            return DynamicTypes.FirstOrDefault(type => type.Id.Equals(id));
        }

        /// <summary>
        /// The property definition of a stored type with the id.
        /// </summary>
        public SpcfAbstractPropertyDefinition GetPropertyDefinition(SpcfUniqueId id)
        {
            return Types.SelectMany(type => type.PropertyDefinitions).FirstOrDefault(definition => id.Equals(definition.Id));
        }

        /// <summary>
        /// The dynamic type with the name in the model version.
        /// </summary>
        public SpcfDynamicEntityType GetDynamicEntityType(string name, string modelName, int modelVersion)
        {
            return DynamicTypes.FirstOrDefault(type =>
                type.TypeName() == name && type.ModelName == modelName && type.ModelVersion == modelVersion);
        }

        /// <summary>
        /// The dynamic type with the name in the model's current version.
        /// </summary>
        public SpcfDynamicEntityType GetDynamicEntityType(string name, string modelName)
        {
            return GetDynamicEntityType(name, modelName, GetCurrentVersion(modelName));
        }

        /// <summary>
        /// The dynamic type with the name in the highest model version.
        /// </summary>
        public SpcfDynamicEntityType GetDynamicEntityType(string name)
        {
            return Newest(DynamicTypes.Where(type => type.TypeName() == name));
        }

        /// <summary>
        /// The dynamic types of the model version.
        /// </summary>
        public ISpcfDataList<SpcfDynamicEntityType> GetDynamicEntityTypes(string modelName, int modelVersion)
        {
            return DataList(DynamicTypes.Where(type => type.ModelName == modelName && type.ModelVersion == modelVersion));
        }

        /// <summary>
        /// The dynamic types of the model's current version.
        /// </summary>
        public ISpcfDataList<SpcfDynamicEntityType> GetDynamicEntityTypes(string modelName)
        {
            return GetDynamicEntityTypes(modelName, GetCurrentVersion(modelName));
        }

        /// <summary>
        /// The model's highest version; 0 when it has no type.
        /// </summary>
        public int GetCurrentVersion(string modelName)
        {
            return DynamicTypes.Where(type => type.ModelName == modelName).Select(type => type.ModelVersion).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// The concrete static types whose chain of specialized types reaches the type.
        /// </summary>
        public ISpcfDataList<SpcfEntityType> GetSpecializingTypes(SpcfAbstractEntityType specializedEntityType)
        {
            return DataList(StaticTypes.Where(type => Reaches(type.SpecializedType, specializedEntityType, Specialized)));
        }

        /// <summary>
        /// The dynamic types whose chain of specialized types reaches the type.
        /// </summary>
        public ISpcfDataList<SpcfDynamicEntityType> GetDynamicallySpecializingTypes(SpcfAbstractEntityType specializedEntityType)
        {
            return DataList(DynamicTypes.Where(type => Reaches(type.SpecializedType, specializedEntityType, Specialized)));
        }

        /// <summary>
        /// The types that extend the type directly.
        /// </summary>
        public ISpcfDataList<SpcfEntityType> GetExtendingTypes(SpcfAbstractEntityType extendedEntityType)
        {
            return DataList(Types.OfType<SpcfEntityType>().Where(type => type.ExtendedType == extendedEntityType));
        }

        /// <summary>
        /// The types whose chain of extended types reaches the type.
        /// </summary>
        public ISpcfDataList<SpcfEntityType> GetExtendingTypesClosure(SpcfAbstractEntityType extendedEntityType)
        {
            return DataList(Types.OfType<SpcfEntityType>().Where(type => Reaches(type.ExtendedType, extendedEntityType, Extended)));
        }

        /// <summary>
        /// The dynamic type customizing the type in the highest model version, or null.
        /// </summary>
        public SpcfDynamicEntityType GetCustomizingType(SpcfAbstractEntityType customizedEntityType)
        {
            return Newest(DynamicTypes.Where(type => type.CustomizedType == customizedEntityType));
        }

        /// <summary>
        /// The dynamic types customizing the type or a type that specializes or extends it.
        /// </summary>
        public ISpcfDataList<SpcfDynamicEntityType> GetCustomizingTypesClosure(SpcfAbstractEntityType customizedEntityType)
        {
            return DataList(DynamicTypes.Where(type => IsBelow(type.CustomizedType, customizedEntityType)));
        }

        /// <summary>
        /// The dynamic property definitions of the types customizing the type.
        /// </summary>
        public ISpcfDataList<SpcfDynamicPropertyDefinition> GetCustomizingPropertyDefinitions(SpcfAbstractEntityType customizedEntityType)
        {
            return DynamicProperties(DynamicTypes.Where(type => type.CustomizedType == customizedEntityType));
        }

        /// <summary>
        /// The dynamic property definitions of the types in the type's customizing closure.
        /// </summary>
        public ISpcfDataList<SpcfDynamicPropertyDefinition> GetCustomizingPropertyDefinitionsClosure(SpcfAbstractEntityType customizedEntityType)
        {
            return DynamicProperties(GetCustomizingTypesClosure(customizedEntityType));
        }

        /// <summary>
        /// The type's properties that refer to a type.
        /// </summary>
        public ISpcfDataList<SpcfAbstractPropertyDefinition> GetAssociationsFrom(SpcfAbstractEntityType associatingType)
        {
            return DataList(associatingType.PropertyDefinitions.Where(definition => definition.AssociatedType != null));
        }

        /// <summary>
        /// The types the type's properties refer to.
        /// </summary>
        public ISpcfDataList<SpcfAbstractEntityType> GetTypeAssociationsFrom(SpcfAbstractEntityType associatingType)
        {
            return DataList(GetAssociationsFrom(associatingType).Select(definition => definition.AssociatedType).Distinct());
        }

        /// <summary>
        /// The stored types' properties that refer to the type.
        /// </summary>
        public ISpcfDataList<SpcfAbstractPropertyDefinition> GetAssociationsTo(SpcfAbstractEntityType associatedType)
        {
            return DataList(Types.SelectMany(type => type.PropertyDefinitions).Where(definition => definition.AssociatedType == associatedType));
        }

        /// <summary>
        /// The stored types with a property that refers to the type.
        /// </summary>
        public ISpcfDataList<SpcfAbstractEntityType> GetTypeAssociationsTo(SpcfAbstractEntityType associatedType)
        {
            return DataList(Types.Where(type => type.PropertyDefinitions.Any(definition => definition.AssociatedType == associatedType)));
        }

        /// <summary>
        /// True when the type is dynamic or customized by a dynamic type.
        /// </summary>
        public bool RequiresDynamicPersistence(SpcfAbstractEntityType persistingType)
        {
            return persistingType is SpcfDynamicEntityType || DynamicTypes.Any(type => type.CustomizedType == persistingType);
        }

        /// <summary>
        /// The stored static types.
        /// </summary>
        public SpcfList<SpcfEntityType> StaticEntityTypesFromPersistence
        {
            get
            {
                return Find<SpcfEntityType>(entity => !(entity is SpcfDynamicEntityType));
            }
        }

        /// <summary>
        /// The stored dynamic types.
        /// </summary>
        public SpcfList<SpcfDynamicEntityType> DynamicEntityTypesFromPersistence
        {
            get
            {
                return Find<SpcfDynamicEntityType>(entity => true);
            }
        }

        private static SpcfAbstractEntityType Specialized(SpcfAbstractEntityType type)
        {
            return type.SpecializedType;
        }

        private static SpcfAbstractEntityType Extended(SpcfAbstractEntityType type)
        {
            return type.ExtendedType;
        }

        /// <summary>
        /// True when the chain that starts at the item and follows next reaches the target.
        /// </summary>
        private static bool Reaches<T>(T item, T target, Func<T, T> next) where T : class
        {
            for (; item != null; item = next(item))
            {
                if (item == target)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the type is the target or specializes or extends it, directly or not.
        /// </summary>
        private static bool IsBelow(SpcfAbstractEntityType type, SpcfAbstractEntityType target)
        {
            return type != null && (type == target || IsBelow(type.SpecializedType, target) || IsBelow(type.ExtendedType, target));
        }

        private static SpcfDynamicEntityType Newest(IEnumerable<SpcfDynamicEntityType> types)
        {
            return types.OrderByDescending(type => type.ModelVersion).FirstOrDefault();
        }

        private static ISpcfDataList<SpcfDynamicPropertyDefinition> DynamicProperties(IEnumerable<SpcfDynamicEntityType> types)
        {
            return DataList(types.SelectMany(type => type.PropertyDefinitions).OfType<SpcfDynamicPropertyDefinition>());
        }

        private static ISpcfDataList<T> DataList<T>(IEnumerable<T> items)
        {
            return new DataListOf<T>(items);
        }

        /// <summary>
        /// A data list over a copy of the items.
        /// </summary>
        private sealed class DataListOf<T> : List<T>, ISpcfDataList<T>
        {
            internal DataListOf(IEnumerable<T> items) : base(items)
            {
            }
        }
    }
}
