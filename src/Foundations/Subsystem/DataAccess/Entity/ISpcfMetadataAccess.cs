using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Collection;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// Answers questions about the entity types and their relations.
    /// </summary>
    public interface ISpcfMetadataAccess
    {
        /// <summary>
        /// True when the entity types are read in and ready for use.
        /// </summary>
        bool IsMetadataInitialized();

        /// <summary>
        /// The entity type of the class.
        /// </summary>
        SpcfEntityType GetEntityType(Type c);

        /// <summary>
        /// The entity type with the id.
        /// </summary>
        SpcfAbstractEntityType GetEntityType(SpcfUniqueId id);

        /// <summary>
        /// The dynamic entity type with the id, for update.
        /// </summary>
        SpcfDynamicEntityType GetDynamicEntityTypeForUpdate(SpcfUniqueId id);

        /// <summary>
        /// The property definition with the id.
        /// </summary>
        SpcfAbstractPropertyDefinition GetPropertyDefinition(SpcfUniqueId id);

        /// <summary>
        /// The dynamic entity type with the name in the model version.
        /// </summary>
        SpcfDynamicEntityType GetDynamicEntityType(string name, string modelName, int modelVersion);

        /// <summary>
        /// The dynamic entity type with the name in the model's current version.
        /// </summary>
        SpcfDynamicEntityType GetDynamicEntityType(string name, string modelName);

        /// <summary>
        /// The newest dynamic entity type with the name.
        /// </summary>
        SpcfDynamicEntityType GetDynamicEntityType(string name);

        /// <summary>
        /// The dynamic entity types of the model version.
        /// </summary>
        ISpcfDataList<SpcfDynamicEntityType> GetDynamicEntityTypes(string modelName, int modelVersion);

        /// <summary>
        /// The dynamic entity types of the model's current version.
        /// </summary>
        ISpcfDataList<SpcfDynamicEntityType> GetDynamicEntityTypes(string modelName);

        /// <summary>
        /// The model's highest version.
        /// </summary>
        int GetCurrentVersion(string modelName);

        /// <summary>
        /// The concrete static types that specialize the type.
        /// </summary>
        ISpcfDataList<SpcfEntityType> GetSpecializingTypes(SpcfAbstractEntityType specializedEntityType);

        /// <summary>
        /// The dynamic types that specialize the type.
        /// </summary>
        ISpcfDataList<SpcfDynamicEntityType> GetDynamicallySpecializingTypes(SpcfAbstractEntityType specializedEntityType);

        /// <summary>
        /// The types that extend the type directly.
        /// </summary>
        ISpcfDataList<SpcfEntityType> GetExtendingTypes(SpcfAbstractEntityType extendedEntityType);

        /// <summary>
        /// The types that extend the type directly or through other extensions.
        /// </summary>
        ISpcfDataList<SpcfEntityType> GetExtendingTypesClosure(SpcfAbstractEntityType extendedEntityType);

        /// <summary>
        /// The newest dynamic type that customizes the type, or null.
        /// </summary>
        SpcfDynamicEntityType GetCustomizingType(SpcfAbstractEntityType customizedEntityType);

        /// <summary>
        /// The dynamic types that customize the type or a type specializing or extending it.
        /// </summary>
        ISpcfDataList<SpcfDynamicEntityType> GetCustomizingTypesClosure(SpcfAbstractEntityType customizedEntityType);

        /// <summary>
        /// The dynamic property definitions of the types that customize the type.
        /// </summary>
        ISpcfDataList<SpcfDynamicPropertyDefinition> GetCustomizingPropertyDefinitions(SpcfAbstractEntityType customizedEntityType);

        /// <summary>
        /// The dynamic property definitions of the types in the type's customizing closure.
        /// </summary>
        ISpcfDataList<SpcfDynamicPropertyDefinition> GetCustomizingPropertyDefinitionsClosure(SpcfAbstractEntityType customizedEntityType);

        /// <summary>
        /// The type's properties that refer to another type.
        /// </summary>
        ISpcfDataList<SpcfAbstractPropertyDefinition> GetAssociationsFrom(SpcfAbstractEntityType associatingType);

        /// <summary>
        /// The types the type's properties refer to.
        /// </summary>
        ISpcfDataList<SpcfAbstractEntityType> GetTypeAssociationsFrom(SpcfAbstractEntityType associatingType);

        /// <summary>
        /// The properties of any type that refer to the type.
        /// </summary>
        ISpcfDataList<SpcfAbstractPropertyDefinition> GetAssociationsTo(SpcfAbstractEntityType associatedType);

        /// <summary>
        /// The types whose properties refer to the type.
        /// </summary>
        ISpcfDataList<SpcfAbstractEntityType> GetTypeAssociationsTo(SpcfAbstractEntityType associatedType);

        /// <summary>
        /// True when instances of the type need dynamic persistence: the type is dynamic or customized.
        /// </summary>
        bool RequiresDynamicPersistence(SpcfAbstractEntityType persistingType);
    }
}
