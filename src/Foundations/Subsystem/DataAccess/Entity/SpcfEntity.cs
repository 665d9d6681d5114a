using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// An entity: an instance of an entity type, with property values, identity, version and state.
    /// Static entity classes derive from it; an instance of a freestanding dynamic type is a plain entity.
    /// </summary>
    public class SpcfEntity
    {
        private static long sLastTempId;

        private readonly SpcfEntityInfo mEntityInfo;
        private readonly string mTempId;
        private readonly Dictionary<SpcfAbstractPropertyDefinition, object> mProperties =
            new Dictionary<SpcfAbstractPropertyDefinition, object>();
        private readonly List<SpcfEntity> mExtensions = new List<SpcfEntity>();
        private SpcfUniqueId mId;
        private int mVersion;

        /// <summary>
        /// Creates a new entity of the given type.
        /// </summary>
        public SpcfEntity(SpcfEntityType definition) : this(definition, null)
        {
        }

        /// <summary>
        /// Creates a new extension of the given type on the extended entity.
        /// </summary>
        public SpcfEntity(SpcfEntityType definition, SpcfEntity extendedEntity)
        {
            mEntityInfo = new SpcfEntityInfo(this, definition, extendedEntity);
            mTempId = "T" + Interlocked.Increment(ref sLastTempId);
            if (extendedEntity != null)
            {
                extendedEntity.mExtensions.Add(this);
            }
        }

        /// <summary>
        /// Type and state of this entity.
        /// </summary>
        public SpcfEntityInfo EntityInfo
        {
            get
            {
                return mEntityInfo;
            }
        }

        /// <summary>
        /// Persistent identifier; null until one is given.
        /// </summary>
        public SpcfUniqueId Id
        {
            get
            {
                return mId;
            }
            internal set
            {
                mId = value;
            }
        }

        /// <summary>
        /// Number of times the entity was persisted.
        /// </summary>
        public int Version
        {
            get
            {
                return mVersion;
            }
            internal set
            {
                mVersion = value;
            }
        }

        /// <summary>
        /// Identifier of this instance, unique from its construction on.
        /// </summary>
        public string TempId
        {
            get
            {
                return mTempId;
            }
        }

        /// <summary>
        /// The value of the property; null when unset.
        /// </summary>
        public object GetProperty(SpcfAbstractPropertyDefinition definition)
        {
            object value;
            mProperties.TryGetValue(definition, out value);
            return value;
        }

        /// <summary>
        /// Sets the value of the property; marks this entity dirty and each composition parent above it dirty in scope.
        /// </summary>
        public void SetProperty(SpcfAbstractPropertyDefinition definition, object value)
        {
            mProperties[definition] = value;
            mEntityInfo.MarkDirty();
            for (SpcfEntity parent = CompositionParent(this); parent != null; parent = CompositionParent(parent))
            {
                parent.mEntityInfo.MarkDirtyInScope();
            }
        }

        /// <summary>
        /// The extension of the given class made on this entity, or null.
        /// </summary>
        public SpcfEntity GetExtension(Type type)
        {
            return mExtensions.Find(type.IsInstanceOfType);
        }

        /// <summary>
        /// Walks the object graph from this entity depth first, each entity once; deep walks into the entities that
        /// property values refer to.
        /// </summary>
        public void Visit(ISpcfEntityVisitor visitor, bool deep)
        {
            Visit(visitor, deep, 0, new HashSet<SpcfEntity>());
        }

        private void Visit(ISpcfEntityVisitor visitor, bool deep, int depth, HashSet<SpcfEntity> visited)
        {
            if (!visited.Add(this))
            {
                return;
            }
            visitor.VisitEntity(this, depth);
            foreach (KeyValuePair<SpcfAbstractPropertyDefinition, object> property in mProperties)
            {
                visitor.VisitProperty(this, property.Key, property.Value, depth);
                SpcfEntity entity = property.Value as SpcfEntity;
                if (entity != null)
                {
                    visitor.ValidateProperty(this, property.Key, entity);
                    if (deep)
                    {
                        entity.Visit(visitor, deep, depth + 1, visited);
                    }
                }
                else if (property.Value is IEnumerable && !(property.Value is string))
                {
                    visitor.VisitDataObject(property.Value, depth + 1);
                    if (deep)
                    {
                        foreach (object item in (IEnumerable)property.Value)
                        {
                            SpcfEntity itemEntity = item as SpcfEntity;
                            if (itemEntity != null)
                            {
                                itemEntity.Visit(visitor, deep, depth + 1, visited);
                            }
                        }
                    }
                }
            }
        }

        private static SpcfEntity CompositionParent(SpcfEntity child)
        {
            SpcfAbstractPropertyDefinition parentDefinition = child.EntityInfo.Definition.CompositionParentPropertyDefinition;
            return parentDefinition == null ? null : child.GetProperty(parentDefinition) as SpcfEntity;
        }
    }
}
