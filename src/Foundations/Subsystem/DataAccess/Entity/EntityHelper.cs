using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// Sets the persistence state of entities, for the persistence subsystem and CRUD delegates.
    /// </summary>
    public static class EntityHelper
    {
        /// <summary>
        /// Gives the entity its identifier.
        /// </summary>
        public static void SetId(SpcfEntity entity, SpcfUniqueId id)
        {
            entity.Id = id;
        }

        /// <summary>
        /// Marks the entity persisted: not new, not dirty, and one version on.
        /// </summary>
        public static void MarkPersisted(SpcfEntity entity)
        {
            entity.EntityInfo.MarkPersisted();
            entity.Version = entity.Version + 1;
        }
    }
}
