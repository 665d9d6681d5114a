using System;
using System.Collections.Concurrent;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// The type and the persistence state of an entity.
    /// </summary>
    public class SpcfEntityInfo
    {
        /// <summary>
        /// Types of the metadata entities, which are made without one, by class.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, SpcfEntityType> sMetadataTypes =
            new ConcurrentDictionary<Type, SpcfEntityType>();

        private readonly SpcfEntity mEntity;
        private readonly SpcfEntityType mDefinition;
        private readonly SpcfEntity mExtendedEntity;
        private bool mIsNew = true;
        private bool mIsDirty;
        private bool mIsDirtyInScope;

        internal SpcfEntityInfo(SpcfEntity entity, SpcfEntityType definition, SpcfEntity extendedEntity)
        {
            mEntity = entity;
            mDefinition = definition;
            mExtendedEntity = extendedEntity;
        }

        /// <summary>
        /// The entity's type; for a metadata entity, the type of its class.
        /// </summary>
        public SpcfEntityType Definition
        {
            get
            {
                if (mDefinition != null)
                {
                    return mDefinition;
                }
                // A null definition marks a metadata entity. Its type is keyed by runtime class,
                // so every instance of one class shares one type.
                Type entityClass = mEntity.GetType();
                SpcfEntityType metadataType;
                if (!sMetadataTypes.TryGetValue(entityClass, out metadataType))
                {
                    // GetOrAdd keeps whichever value is stored first, so when two threads race,
                    // both get the same type object. The TryGetValue before it avoids building a
                    // new type on every read once the class is cached.
                    metadataType = sMetadataTypes.GetOrAdd(entityClass, new SpcfEntityType(entityClass.Name, entityClass));
                }
                return metadataType;
            }
        }

        /// <summary>
        /// The type the instance was made with.
        /// </summary>
        public SpcfEntityType InstanceDefinition
        {
            get
            {
                // Unlike Definition, this answers null for a metadata entity.
                return mDefinition;
            }
        }

        /// <summary>
        /// The entity this extension extends; null when it is no extension.
        /// </summary>
        public SpcfEntity ExtendedEntity
        {
            get
            {
                return mExtendedEntity;
            }
        }

        /// <summary>
        /// True until the entity is persisted.
        /// </summary>
        public bool IsNew()
        {
            return mIsNew;
        }

        /// <summary>
        /// True when a property was set since the entity was last persisted.
        /// </summary>
        public bool IsDirty()
        {
            return mIsDirty;
        }

        /// <summary>
        /// True when a composition child below the entity changed since the entity was last persisted.
        /// </summary>
        public bool IsDirtyInScope()
        {
            return mIsDirtyInScope;
        }

        /// <summary>
        /// True when the entity's type is a dynamic type that customizes no static type.
        /// </summary>
        public bool IsFreestandingDynamicEntity()
        {
            // A static type or a null definition answers false.
            SpcfDynamicEntityType dynamicType = mDefinition as SpcfDynamicEntityType;
            return dynamicType != null && dynamicType.CustomizedType == null;
        }

        internal void MarkDirty()
        {
            mIsDirty = true;
        }

        internal void MarkDirtyInScope()
        {
            mIsDirtyInScope = true;
        }

        internal void MarkPersisted()
        {
            // All three flags clear together, so a persisted entity reads as neither new nor dirty
            // until a property or child changes again.
            mIsNew = false;
            mIsDirty = false;
            mIsDirtyInScope = false;
        }
    }
}
