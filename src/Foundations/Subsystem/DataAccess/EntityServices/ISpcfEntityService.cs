using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Query;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.EntityServices
{
    /// <summary>
    /// The persistence subsystem's service: stores, removes and queries entities and answers their metadata.
    /// </summary>
    public interface ISpcfEntityService : ISpcfMetadataAccess, ISpcfProxyInfo
    {
        /// <summary>
        /// Stores the entity with its composition children; answers the stored entity.
        /// </summary>
        T Save<T>(T entity) where T : SpcfEntity;

        /// <summary>
        /// Stores the entities; answers the stored entities in input order.
        /// </summary>
        T[] Save<T>(T[] entities) where T : SpcfEntity;

        /// <summary>
        /// Removes the entity with its composition children.
        /// </summary>
        void Delete(SpcfEntity entity);

        /// <summary>
        /// Removes the entities.
        /// </summary>
        void Delete<T>(T[] entities) where T : SpcfEntity;

        /// <summary>
        /// The entity of the class with the id, or null.
        /// </summary>
        T FindByIdLazy<T>(Type c, SpcfUniqueId id) where T : SpcfEntity;

        /// <summary>
        /// The entity of the class with the id, or null, loaded along the paths.
        /// </summary>
        T FindByIdLazy<T>(Type c, SpcfUniqueId id, SpcfList<SpcfPath> paths) where T : SpcfEntity;

        /// <summary>
        /// The entity of the class with the id, or null, loaded along the paths with the dynamic values asked for.
        /// </summary>
        T FindByIdLazy<T>(Type c, SpcfUniqueId id,
            SpcfEntityEnumerations.SpcfDynamicValuesLoadMode dynamicValuesLoadMode, SpcfList<SpcfPath> paths) where T : SpcfEntity;

        /// <summary>
        /// All entities of the class.
        /// </summary>
        SpcfList<T> FindLazy<T>(Type c) where T : SpcfEntity;

        /// <summary>
        /// All entities of the class, loaded along the paths.
        /// </summary>
        SpcfList<T> FindLazy<T>(Type c, SpcfList<SpcfPath> paths) where T : SpcfEntity;

        /// <summary>
        /// The entities that match the criteria.
        /// </summary>
        SpcfList<T> FindLazy<T>(ISpcfEntityCriteria criteria) where T : SpcfEntity;

        /// <summary>
        /// The entity of the class with the id, fully loaded, or null.
        /// </summary>
        T FindByIdEager<T>(Type c, SpcfUniqueId id) where T : SpcfEntity;

        /// <summary>
        /// The entity of the dynamic type with the id, fully loaded, or null.
        /// </summary>
        T FindByIdEager<T>(SpcfDynamicEntityType dynamicEntityType, SpcfUniqueId id) where T : SpcfEntity;

        /// <summary>
        /// All entities of the class, fully loaded.
        /// </summary>
        SpcfList<T> FindEager<T>(Type c) where T : SpcfEntity;

        /// <summary>
        /// The entities that match the criteria, fully loaded.
        /// </summary>
        SpcfList<T> FindEager<T>(ISpcfEntityCriteria criteria) where T : SpcfEntity;

        /// <summary>
        /// All entities of the dynamic type, fully loaded.
        /// </summary>
        SpcfList<T> FindEager<T>(SpcfDynamicEntityType dynamicEntityType) where T : SpcfEntity;

        /// <summary>
        /// Number of stored entities of the class.
        /// </summary>
        long Count(Type c);

        /// <summary>
        /// Stores and answers a copy of the entity with the id as an entity of the dynamic type (given, or found by name,
        /// model name and version).
        /// </summary>
        T CopyToEntityType<T>(SpcfUniqueId id, SpcfDynamicEntityType dynamicEntityType, string name, string modelName, int version) where T : SpcfEntity;
    }
}
