using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Query;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// Saves, deletes and finds entities with their object graphs.
    /// </summary>
    public interface ISpcfRepository
    {
        /// <summary>
        /// Saves the entity with its object graph; answers the saved entity.
        /// </summary>
        T Save<T>(T entity) where T : SpcfEntity;

        /// <summary>
        /// Saves the entities; answers the saved entities in input order.
        /// </summary>
        T[] Save<T>(T[] entities) where T : SpcfEntity;

        /// <summary>
        /// Deletes the entity.
        /// </summary>
        void Delete(SpcfEntity entity);

        /// <summary>
        /// Deletes the entities.
        /// </summary>
        void Delete<T>(T[] entities) where T : SpcfEntity;

        /// <summary>
        /// Deletes the entity of the class with the id.
        /// </summary>
        void Delete(Type c, SpcfUniqueId id);

        /// <summary>
        /// Deletes the entity of the dynamic type with the id.
        /// </summary>
        void Delete(SpcfDynamicEntityType entityType, SpcfUniqueId id);

        /// <summary>
        /// The entity of the class with the id, lazily loaded, or null.
        /// </summary>
        T FindByIdLazy<T>(Type c, SpcfUniqueId id) where T : SpcfEntity;

        /// <summary>
        /// The entity of the class with the id, loaded along the paths, or null.
        /// </summary>
        T FindByIdLazy<T>(Type c, SpcfUniqueId id, SpcfList<SpcfPath> paths) where T : SpcfEntity;

        /// <summary>
        /// The entity of the class with the id, loaded along the paths with the dynamic values asked for, or null.
        /// </summary>
        T FindByIdLazy<T>(Type c, SpcfUniqueId id,
            SpcfEntityEnumerations.SpcfDynamicValuesLoadMode dynamicValuesLoadMode, SpcfList<SpcfPath> paths) where T : SpcfEntity;

        /// <summary>
        /// All entities of the class, lazily loaded.
        /// </summary>
        SpcfList<T> FindLazy<T>(Type c) where T : SpcfEntity;

        /// <summary>
        /// All entities of the class, loaded along the paths.
        /// </summary>
        SpcfList<T> FindLazy<T>(Type c, SpcfList<SpcfPath> paths) where T : SpcfEntity;

        /// <summary>
        /// The entities that match the criteria, lazily loaded.
        /// </summary>
        SpcfList<T> FindLazy<T>(ISpcfEntityCriteria criteria) where T : SpcfEntity;

        /// <summary>
        /// The entity of the class with the id, eagerly loaded, or null.
        /// </summary>
        T FindByIdEager<T>(Type c, SpcfUniqueId id) where T : SpcfEntity;

        /// <summary>
        /// The entity of the dynamic type with the id, eagerly loaded, or null.
        /// </summary>
        T FindByIdEager<T>(SpcfDynamicEntityType dynamicEntityType, SpcfUniqueId id) where T : SpcfEntity;

        /// <summary>
        /// All entities of the class, eagerly loaded.
        /// </summary>
        SpcfList<T> FindEager<T>(Type c) where T : SpcfEntity;

        /// <summary>
        /// The entities that match the criteria, eagerly loaded.
        /// </summary>
        SpcfList<T> FindEager<T>(ISpcfEntityCriteria criteria) where T : SpcfEntity;

        /// <summary>
        /// All entities of the dynamic type, eagerly loaded.
        /// </summary>
        SpcfList<T> FindEager<T>(SpcfDynamicEntityType dynamicEntityType) where T : SpcfEntity;

        /// <summary>
        /// Number of stored entities of the class.
        /// </summary>
        long Count(Type c);

        /// <summary>
        /// Copies the entity with the id into a new, saved entity of the dynamic type.
        /// </summary>
        T CopyToEntityType<T>(SpcfUniqueId id, SpcfDynamicEntityType dynamicEntityType, string name, string modelName, int version) where T : SpcfEntity;
    }
}
