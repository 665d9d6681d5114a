using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// Reads the entity types held by the persistence subsystem.
    /// </summary>
    public interface ISpcfMetadataRetrieval
    {
        /// <summary>
        /// All static entity types in persistence.
        /// </summary>
        SpcfList<SpcfEntityType> StaticEntityTypesFromPersistence { get; }

        /// <summary>
        /// All dynamic entity types in persistence.
        /// </summary>
        SpcfList<SpcfDynamicEntityType> DynamicEntityTypesFromPersistence { get; }
    }
}
