// Stand-in for the persistence subsystem (an ORM over a database), which is not part of this code: an entity
// service over one in-memory store of entities by id, in insertion order.
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.EntityServices;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Exception;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Query;

namespace Intuit.Jalrato.Foundations.Stubs
{
    /// <summary>
    /// Stand-in entity service: stores entities in memory. There are no proxies here, and lazy loads are eager.
    /// </summary>
    public partial class InMemoryEntityService : ISpcfEntityService, ISpcfMetadataRetrieval
    {
        private readonly OrderedDictionary<SpcfUniqueId, SpcfEntity> mStore = new OrderedDictionary<SpcfUniqueId, SpcfEntity>();

        /// <summary>
        /// Creates the service holding the given static types and their property definitions.
        /// </summary>
        public InMemoryEntityService(params SpcfAbstractEntityType[] staticTypes)
        {
            foreach (SpcfAbstractEntityType type in staticTypes)
            {
                Store(type);
            }
        }

        /// <summary>
        /// The store, for the transaction manager.
        /// </summary>
        internal OrderedDictionary<SpcfUniqueId, SpcfEntity> Entities
        {
            get
            {
                return mStore;
            }
        }

        /// <summary>
        /// Stores the entity with its composition descendants and extensions, each persisted, and removes the stored
        /// composition descendants that its graph no longer reaches; answers the same entity.
        /// </summary>
        public T Save<T>(T entity) where T : SpcfEntity
        {
            List<SpcfEntity> family = Family(entity);
            foreach (SpcfEntity removed in mStore.Values.Where(stored => !family.Contains(stored) && Reaches(stored, entity, CompositionParent)).ToList())
            {
                Delete(removed);
            }
            foreach (SpcfEntity member in family)
            {
                Store(member);
            }
            return entity;
        }

        /// <summary>
        /// Stores each entity.
        /// </summary>
        public T[] Save<T>(T[] entities) where T : SpcfEntity
        {
            foreach (T entity in entities)
            {
                Save(entity);
            }
            return entities;
        }

        /// <summary>
        /// Removes the entity with its composition descendants and extensions.
        /// </summary>
        public void Delete(SpcfEntity entity)
        {
            foreach (SpcfEntity member in Family(entity))
            {
                Remove(member);
            }
        }

        /// <summary>
        /// Removes each entity.
        /// </summary>
        public void Delete<T>(T[] entities) where T : SpcfEntity
        {
            foreach (T entity in entities)
            {
                Delete(entity);
            }
        }

        /// <summary>
        /// The stored instance of the class with the id, or null.
        /// </summary>
        public T FindByIdLazy<T>(Type c, SpcfUniqueId id) where T : SpcfEntity
        {
            return FindByIdEager<T>(c, id);
        }

        /// <summary>
        /// The stored instance of the class with the id, or null.
        /// </summary>
        public T FindByIdLazy<T>(Type c, SpcfUniqueId id, SpcfList<SpcfPath> paths) where T : SpcfEntity
        {
            return FindByIdEager<T>(c, id);
        }

        /// <summary>
        /// The stored instance of the class with the id, or null.
        /// </summary>
        public T FindByIdLazy<T>(Type c, SpcfUniqueId id,
            SpcfEntityEnumerations.SpcfDynamicValuesLoadMode dynamicValuesLoadMode, SpcfList<SpcfPath> paths) where T : SpcfEntity
        {
            return FindByIdEager<T>(c, id);
        }

        /// <summary>
        /// All stored instances of the class.
        /// </summary>
        public SpcfList<T> FindLazy<T>(Type c) where T : SpcfEntity
        {
            return FindEager<T>(c);
        }

        /// <summary>
        /// All stored instances of the class.
        /// </summary>
        public SpcfList<T> FindLazy<T>(Type c, SpcfList<SpcfPath> paths) where T : SpcfEntity
        {
            return FindEager<T>(c);
        }

        /// <summary>
        /// The stored entities that match the criteria.
        /// </summary>
        public SpcfList<T> FindLazy<T>(ISpcfEntityCriteria criteria) where T : SpcfEntity
        {
            return FindEager<T>(criteria);
        }

        /// <summary>
        /// The stored instance of the class with the id, or null.
        /// </summary>
        public T FindByIdEager<T>(Type c, SpcfUniqueId id) where T : SpcfEntity
        {
            SpcfEntity entity;
            return mStore.TryGetValue(id, out entity) && c.IsInstanceOfType(entity) ? (T)entity : null;
        }

        /// <summary>
        /// The stored entity of the dynamic type with the id, or null.
        /// </summary>
        public T FindByIdEager<T>(SpcfDynamicEntityType dynamicEntityType, SpcfUniqueId id) where T : SpcfEntity
        {
            SpcfEntity entity;
            return mStore.TryGetValue(id, out entity) && entity.EntityInfo.Definition == dynamicEntityType ? (T)entity : null;
        }

        /// <summary>
        /// All stored instances of the class.
        /// </summary>
        public SpcfList<T> FindEager<T>(Type c) where T : SpcfEntity
        {
            return Find<T>(c.IsInstanceOfType);
        }

        /// <summary>
        /// The stored entities that match the criteria.
        /// </summary>
        public SpcfList<T> FindEager<T>(ISpcfEntityCriteria criteria) where T : SpcfEntity
        {
            return Find<T>(criteria.Matches);
        }

        /// <summary>
        /// The stored entities of the dynamic type.
        /// </summary>
        public SpcfList<T> FindEager<T>(SpcfDynamicEntityType dynamicEntityType) where T : SpcfEntity
        {
            return Find<T>(entity => entity.EntityInfo.Definition == dynamicEntityType);
        }

        /// <summary>
        /// Number of stored instances of the class.
        /// </summary>
        public long Count(Type c)
        {
            return mStore.Values.Count(c.IsInstanceOfType);
        }

        /// <summary>
        /// Stores and answers a new entity of the target type whose properties take the values of the stored entity's
        /// properties of the same names: those of its type and the types that type specializes, and the dynamic
        /// properties of its customizing types.
        /// </summary>
        public T CopyToEntityType<T>(SpcfUniqueId id, SpcfDynamicEntityType dynamicEntityType, string name, string modelName, int version) where T : SpcfEntity
        {
            SpcfDynamicEntityType target = dynamicEntityType ?? GetDynamicEntityType(name, modelName, version);
            SpcfEntity source = mStore[id];
            List<SpcfAbstractPropertyDefinition> sourceProperties = new List<SpcfAbstractPropertyDefinition>();
            for (SpcfAbstractEntityType type = source.EntityInfo.Definition; type != null; type = type.SpecializedType)
            {
                sourceProperties.AddRange(type.PropertyDefinitions);
            }
            sourceProperties.AddRange(GetCustomizingPropertyDefinitionsClosure(source.EntityInfo.Definition));
            SpcfEntity copy = new SpcfEntity(target);
            foreach (SpcfAbstractPropertyDefinition targetProperty in target.PropertyDefinitions)
            {
                foreach (SpcfAbstractPropertyDefinition sourceProperty in sourceProperties)
                {
                    if (sourceProperty.Name == targetProperty.Name)
                    {
                        copy.SetProperty(targetProperty, source.GetProperty(sourceProperty));
                    }
                }
            }
            return (T)Save(copy);
        }

        /// <summary>
        /// The object's own type: there are no proxies.
        /// </summary>
        public Type GetActualType(object obj)
        {
            return obj.GetType();
        }

        /// <summary>
        /// The object itself: there are no proxies.
        /// </summary>
        public object GetActualObject(object obj)
        {
            return obj;
        }

        /// <summary>
        /// Always true: there are no proxies.
        /// </summary>
        public bool IsInitialized(object obj)
        {
            return true;
        }

        /// <summary>
        /// True for a <see cref="SpcfPartialLoadException"/>.
        /// </summary>
        public bool IsLazyInitializationException(Exception e)
        {
            return e is SpcfPartialLoadException;
        }

        private SpcfList<T> Find<T>(Func<SpcfEntity, bool> predicate) where T : SpcfEntity
        {
            SpcfArrayList<T> found = SpcfArrayList<T>.CreateInstance();
            foreach (SpcfEntity entity in mStore.Values)
            {
                if (entity is T && predicate(entity))
                {
                    found.Add((T)entity);
                }
            }
            return found;
        }

        /// <summary>
        /// Gives the entity an id when it has none, marks it persisted and puts it in the store; a type with its
        /// property definitions.
        /// </summary>
        private void Store(SpcfEntity entity)
        {
            if (entity.Id == null)
            {
                EntityHelper.SetId(entity, SpcfUniqueId.GenerateRandomUniqueId());
            }
            EntityHelper.MarkPersisted(entity);
            mStore[entity.Id] = entity;
            SpcfAbstractEntityType type = entity as SpcfAbstractEntityType;
            if (type != null)
            {
                foreach (SpcfAbstractPropertyDefinition definition in type.PropertyDefinitions)
                {
                    Store(definition);
                }
            }
        }

        /// <summary>
        /// Removes the entity from the store; a type with its property definitions.
        /// </summary>
        private void Remove(SpcfEntity entity)
        {
            mStore.Remove(entity.Id);
            SpcfAbstractEntityType type = entity as SpcfAbstractEntityType;
            if (type != null)
            {
                foreach (SpcfAbstractPropertyDefinition definition in type.PropertyDefinitions)
                {
                    Remove(definition);
                }
            }
        }

        /// <summary>
        /// The entities in the root's graph whose composition-parent chain leads to the root, the root first, then the
        /// extensions made on each of them, by the stored types that extend their types.
        /// </summary>
        private List<SpcfEntity> Family(SpcfEntity root)
        {
            GraphCollector collector = new GraphCollector();
            root.Visit(collector, true);
            List<SpcfEntity> family = collector.Entities.FindAll(entity => Reaches(entity, root, CompositionParent));
            for (int i = 0; i < family.Count; i++)
            {
                foreach (SpcfEntityType type in GetExtendingTypes(family[i].EntityInfo.Definition).Where(type => type.EntityClass != null))
                {
                    SpcfEntity extension = family[i].GetExtension(type.EntityClass);
                    if (extension != null)
                    {
                        family.Add(extension);
                    }
                }
            }
            return family;
        }

        private static SpcfEntity CompositionParent(SpcfEntity child)
        {
            SpcfAbstractPropertyDefinition parentDefinition = child.EntityInfo.Definition.CompositionParentPropertyDefinition;
            return parentDefinition == null ? null : child.GetProperty(parentDefinition) as SpcfEntity;
        }

        /// <summary>
        /// Collects the entities of a graph.
        /// </summary>
        private sealed class GraphCollector : ISpcfEntityVisitor
        {
            private readonly List<SpcfEntity> mEntities = new List<SpcfEntity>();

            /// <summary>
            /// The entities visited, in order.
            /// </summary>
            internal List<SpcfEntity> Entities
            {
                get
                {
                    return mEntities;
                }
            }

            public void VisitEntity(SpcfEntity entity, int depth)
            {
                mEntities.Add(entity);
            }

            public void VisitDataObject(object dataObject, int depth)
            {
            }

            public void VisitProperty(SpcfEntity owningEntity, SpcfAbstractPropertyDefinition abstractPropertyDefinition, object propertyValue, int depth)
            {
            }

            public void ValidateProperty(SpcfEntity owningEntity, SpcfAbstractPropertyDefinition propertyDefinition, object propertyValue)
            {
            }
        }
    }
}
