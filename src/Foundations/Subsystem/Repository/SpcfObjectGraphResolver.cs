using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using SpcfLogger = Intuit.Jalrato.Foundations.Primary.Logging.SpcfLogger;
using SpcfLogManager = Intuit.Jalrato.Foundations.Primary.Logging.SpcfLogManager;
using SpcfEntity = Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity;
using SpcfAbstractPropertyDefinition = Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfAbstractPropertyDefinition;
using SpcfCompositionPropertyDefinition = Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfCompositionPropertyDefinition;
using SpcfEntityType = Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntityType;
using SpcfAbstractEntityType = Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfAbstractEntityType;
using ISpcfEntityVisitor = Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.ISpcfEntityVisitor;
using EntityHelper = Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.EntityHelper;
using SpcfClass = Intuit.Jalrato.Foundations.Portability.Reflect.SpcfClass;
using SpcfEntityArrayConstructor = Intuit.Jalrato.Foundations.Subsystem.DataAccess.EntityServices.SpcfEntityArrayConstructor;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository
{
	/// <summary>
	/// Resolves the object graph of an {link SpcfEntity} or an array of {link SpcfEntity}.
	/// </summary>
	public class SpcfObjectGraphResolver: ISpcfEntityVisitor
	{
		/// <summary>
		/// Class Generics Logger
		/// </summary>
		private static readonly SpcfLogger sLogger = SpcfLogManager.GetLogger(typeof(SpcfObjectGraphResolver));
		
		/// <summary>
		/// Determines if Debug logging is enabled
		/// </summary>
		private bool mIsDebugEnabled;
		
		/// <summary>
		/// {link Repository} operation, either save or delete, being used by this {link SpcfObjectGraphResolver}.
		/// </summary>
		private SpcfRepository.Operation mOperationName;

		/// <summary>
		/// Array of {link SpcfEntity} to resolve
		/// </summary>
		private SpcfEntity[] mEntitiesToResolve;
		
		/// <summary>
		/// Array of {link SpcfEntity} that exists in this {link SpcfEntity} object graph.
		/// </summary>
		private SpcfEntity[] mAllResolvedEntities;

		/// <summary>
		/// {link SpcfMap} of {link SpcfEntity} save requests, indexed by {link EntityType}
		/// </summary>
		private SpcfHashMap<SpcfEntityType, SpcfHashMap<string, SpcfEntity>> mSaveEntityBuckets;

		/// <summary>
		/// {link SpcfMap} of {link SpcfEntity} delete requests, indexed by {link EntityType}
		/// </summary>
		private SpcfHashMap<SpcfEntityType, SpcfHashMap<string, SpcfEntity>> mDeleteEntityBuckets;

		/// <summary>
		/// {link SpcfSet} of identifiers, having {link SpcfString} type,
		/// identifying {link SpcfEntity} that have been created.
		/// </summary>
		private SpcfHashSet<string> mNewEntityIds = SpcfHashSet<string>.CreateInstance();

		/// <summary>
		/// {link SpcfSet} of identifiers, having {link SpcfString} type,
		/// identifying {link SpcfEntity} that have been updated.
		/// </summary>
		private SpcfHashSet<string> mUpdatedEntityIds = SpcfHashSet<string>.CreateInstance();
		
		/// <summary>
		/// The current {link SpcfEntity}.
		/// </summary>
		private SpcfEntity mCurrentEntity;
	
		/// <summary>
		/// Creates an instance of this {link SpcfObjectGraphResolver}.
		/// </summary>
		/// <param name="entity"> The {link SpcfEntity} to resolve. </param>
		/// <exception cref="SpcfArgumentNullException">
		/// If the {link SpcfEntity} entity is <c>null</c>.
		/// </exception>
		public SpcfObjectGraphResolver(SpcfEntity entity)
		{
			SpcfParamValidator.CheckIsNotNull(
				entity, 
				"entity", 
				0,  
				0,  
				SpcfArchitectureModuleEnum.DataAccess.Id);
		
			// A single entity is wrapped in a one-element array so that resolving and pruning
			// treat both constructors the same way.
			mEntitiesToResolve = new SpcfEntity[1];
			mEntitiesToResolve[0] = entity;
			
			// This is read after the array is filled, because PrintEntitiesToResolve dereferences
			// every entry.
			mIsDebugEnabled = sLogger.IsDebugEnabled();
			if (mIsDebugEnabled)
			{
				sLogger.Debug("Entities to resolve: " + PrintEntitiesToResolve());
			}
		}

		/// <summary>
		/// Creates an instance of this {link SpcfObjectGraphResolver}.
		/// </summary>
		/// <param name="entities"> An array of {link SpcfEntity} to resolve. </param>
		/// <exception cref="SpcfArgumentNullException">
		/// If the array of {link SpcfEntity} <c>entities</c> is either <c>null</c>
		/// or contains a <c>null</c> {link SpcfEntity}.
		/// </exception>
		public SpcfObjectGraphResolver(SpcfEntity[] entities)
		{
			SpcfParamValidator.CheckIsNotNull(
				entities, 
				"entities", 
				0, 
				0, 
				SpcfArchitectureModuleEnum.DataAccess.Id);
			
			// An empty array is accepted. Resolve then visits nothing, and the id getters return
			// empty sets.
			if(entities.Length > 0)
			{
				bool argsHaveNull = false;
				// All elements are scanned before throwing; a single null rejects the whole array.
				foreach(SpcfEntity entity in entities)
				{
					if(entity == null)
					{
						argsHaveNull = true;
					}
				}
				if(argsHaveNull)
				{
					throw new SpcfArgumentNullException(
						"entities",
						0, 
						0,
						SpcfArchitectureModuleEnum.DataAccess.Id);
				}	
			}
			
			// The constructor keeps its own array, so later writes to the caller's array slots do
			// not change what gets resolved.
			mEntitiesToResolve = new SpcfEntity[entities.Length];
			SpcfArraysUtil.Copy(/* from Array */ entities, 0, /*  to Array */ mEntitiesToResolve, 0, entities.Length);
			mIsDebugEnabled = sLogger.IsDebugEnabled();
			
			if (mIsDebugEnabled)
			{
				sLogger.Debug("Entities to resolve: " + PrintEntitiesToResolve());
			}
		}
		
		/// <summary>
		/// Logs the supplied debug message at the supplied indent level.
		/// </summary>
		/// <param name="indent"> The indentation. </param>
		/// <param name="message"> The debug message. </param>
		private void Debug(int indent, string message) 
		{
			if (indent > 0)
			{
				string indentUnit = "  ";
				SpcfStringBuilder indentSB = SpcfStringBuilder.CreateInstance();
				
				for (int i = 0; i < indent; i++) 
				{
					indentSB.Append(indentUnit);
				}
				// The operation name is null until the first Resolve. Four spaces stand in for it
				// so log columns line up.
				sLogger.Info(indentSB + (mOperationName == null ? "    " : mOperationName.ToString()) + " " + message);
			}
			else 
			{
				sLogger.Info((mOperationName == null ? "    " : mOperationName.ToString()) + " " + message);
			}
		}
		
		/// <summary>
		/// Visits and resolves the supplied {link SpcfEntity} at the supplied depth.
		/// </summary>
		/// <param name="entity">
		/// The {link SpcfEntity} being visited for {link Repository} operation.
		/// </param>
		/// <param name="depth">
		/// The depth within the {link SpcfEntity} graph relative to the parent {link SpcfEntity}.
		/// </param>
		public virtual void VisitEntity(SpcfEntity entity, int depth)
		{
			// A null result means this visit records nothing, as for a composition child whose
			// parent is itself a composition child.
			SpcfEntity entityToRecord = DetermineEntityToRecord(entity, depth);
			if (entityToRecord != null) // If not extended or composition-child then record entity
			{
				// Any operation other than Save or Delete records nothing.
				if (mOperationName.Value() == SpcfRepository.Operation.Save)
				{
					VisitEntityForSave(entityToRecord, depth);
				}
				else 
				{
					if (mOperationName.Value() == SpcfRepository.Operation.Delete)
					{				
						VisitEntityForDelete(entityToRecord, depth);
					}
				}
			}
		}

		/// <summary>
		/// Record the {link SpcfEntity} for save.
		/// </summary>
		/// <param name="entity">
		/// The {link SpcfEntity} being visited for save 
		/// {link Repository} operation.
		/// </param>
		/// <param name="depth">
		/// The depth within the {link SpcfEntity} graph relative to the parent {link SpcfEntity}.
		/// </param>
		private void VisitEntityForSave(SpcfEntity entity, int depth) 
		{
			if (sLogger.IsDebugEnabled())
			{
				sLogger.Debug("Visiting "
					+ ReportEntityState(entity)
					+ " Entity [" + entity.EntityInfo.Definition.TypeName()
					+ "] Id=[" + entity.Id
					+ "] Version=[" + entity.Version
					+ "] for save operation");
			}
			RecordEntityForSave(entity, depth);
		}
		
		/// <summary>
		/// Record the {link SpcfEntity} for delete.
		/// </summary>
		/// <param name="entity">
		/// The {link SpcfEntity} bring visited for delete 
		/// {link Repository} operation.
		/// </param>
		/// <param name="depth">
		/// The depth within the {link SpcfEntity} graph relative to the parent {link SpcfEntity}.
		/// </param>
		/// <exception cref="SpcfInvalidOperationException">
		/// If the <c>entity</c> is new. A new {link SpcfEntity} has yet to be saved and therefore
		/// cannot be deleted.
		/// </exception>
		private void VisitEntityForDelete(SpcfEntity entity, int depth)
		{
			// A new entity has nothing stored to delete. The throw happens before the buckets are
			// touched.
			if (entity.EntityInfo.IsNew())
			{
				throw new SpcfInvalidOperationException(
					"Entity [" + entity.EntityInfo.Definition.TypeName()
						+ "] identified as a NEW entity - Unable to complete Repository "
						+ mOperationName.ToString() + ".");
			}
			RecordEntityForDelete(entity, depth);
		}
		
		/// <summary>
		/// Determines the {link SpcfEntity} to record for {link Repository} operation.
		/// Composition-children are flipped to composition-parents (the grandfathers). 
		/// Root-most extended base-entities are flipped to its root extended entity.
		/// </summary>
		/// <param name="entity">
		/// The initial operation target {link SpcfEntity}.
		/// </param>
		/// <param name="depth">
		/// The depth, relative to the initial {link SpcfEntity}, at the point where
		/// the generational switch occurred. This information is used to determine where
		/// to reposition variables as we change depth through parent/child switching.
		/// </param>
		/// <returns>
		/// The {link SpcfEntity} to record for {link Repository} operation.
		/// </returns>
		/// <exception cref="SpcfInvalidOperationException">
		/// If a composition-child does not have parent data, the grandfathers, then this attempt to
		/// {link Repository} the Entity graph is invalid because a composition-child must have a parent.
		/// </exception>
		private SpcfEntity DetermineEntityToRecord(SpcfEntity entity, int depth)
		{
			SpcfEntity directionChoice = entity;
			SpcfEntity entityToRecord = null;
			
			// An extension is replaced by the entity it extends before the composition check, so
			// an extension and its base resolve to the same recorded entity.
			if (directionChoice.EntityInfo.Definition.IsExtension())
			{
				if (mIsDebugEnabled)
				{
					Debug(
						depth, 
						"Visit Extension: " + directionChoice.EntityInfo.Definition.TypeName()
							+ " Version=[" + directionChoice.Version 
							+ "] - Flipping to Parent.");
				}
				directionChoice = directionChoice.EntityInfo.ExtendedEntity;
			}
			
			SpcfAbstractPropertyDefinition compositionParentPropertyDefinition = null;
			// For a freestanding dynamic entity, the composition parent is read from the instance
			// definition rather than the type definition.
			if(directionChoice.EntityInfo.IsFreestandingDynamicEntity())
			{
				compositionParentPropertyDefinition = 
					directionChoice.EntityInfo.InstanceDefinition.CompositionParentPropertyDefinition;
			}
			else
			{
				compositionParentPropertyDefinition = 
					directionChoice.EntityInfo.Definition.CompositionParentPropertyDefinition;
			}
			
			if (compositionParentPropertyDefinition != null) // Flip
			{
				SpcfEntity parent = (SpcfEntity)SpcfSystem.CastToObject(
					directionChoice.GetProperty(compositionParentPropertyDefinition));

				// A composition child with no parent cannot be recorded through its parent, so the
				// whole operation aborts.
				if (parent == null)
				{
					throw new SpcfInvalidOperationException(
						"Entity [" + directionChoice.EntityInfo.Definition.TypeName()
							+ " Id=[" + directionChoice.Id 
							+ "] identified as a composition parent does not have parent data - Unable to perform Repository "
							+ mOperationName.ToString() + ".");
				}
				
				if (mIsDebugEnabled)
				{
					Debug(
						depth, 
						"Visit CompositionChild [" + directionChoice.EntityInfo.Definition.TypeName()
							+ " Version=[" + directionChoice.Version 
							+ "]  Id=[" + directionChoice.Id
							+ "] - Flipping to Parent.");
				}

				// Only one level is flipped. The parent is recorded only if its type definition
				// has no composition parent; otherwise null is returned and this visit records
				// nothing.
				if (parent.EntityInfo.Definition.CompositionParentPropertyDefinition == null) 
				{
					// we should flip no more; parent does not have a composition-parent
					entityToRecord = parent; 
				} 
				
			} 
			else 
			{
				if (mIsDebugEnabled)
				{
					Debug(
						depth,
						"Visit Entity: " + directionChoice.EntityInfo.Definition.TypeName()
							+ " Id=[" + directionChoice.Id
							+ "] Version=[" + directionChoice.Version + "].");
				}
				// A top-level entity that is not a composition child records itself.
				entityToRecord = directionChoice; // This is the Entity to record for Repository.
			}
			return entityToRecord;
		}

		/// <summary>
		/// Record the supplied {link SpcfEntity}. Store the {link SpcfEntity} in the {link SpcfMap} buckets.
		/// The buckets are used to flip from CompositionChild to Parent(e.g. composition-grandfather) if needed.
		/// </summary>
		/// <param name="entityToRecord"> The {link SpcfEntity} to record for {link Repository} save operation. </param>
		/// <param name="depth">
		/// The depth, relative to the initial {link SpcfEntity}, at the point where
		/// the generational switch occurred. This information is used to determine where
		/// to reposition variables as we change depth through parent/child switching.
		/// </param>
		/// <exception cref="SpcfInvalidOperationException">
		/// If an updating {link SpcfEntity} is already recorded for creation or
		/// if a new {link SpcfEntity} is already recorded for update.
		/// </exception>
		private void RecordEntityForSave(SpcfEntity entityToRecord, int depth)
		{
			bool isNew = entityToRecord.EntityInfo.IsNew();
			bool isUpdate = entityToRecord.EntityInfo.IsDirty();	
			
			// A random id is assigned so the entity can be keyed in its bucket. The entity keeps
			// this id afterwards.
			if (entityToRecord.Id == null)
			{
				/* Although this Entity will not be referenced elsewhere, the generated identifier is needed to
				 * record the SpcfEntity for Repository. */
				EntityHelper.SetId(entityToRecord, SpcfUniqueId.GenerateRandomUniqueId());
			}
			
			// Concatenating with an empty string turns the id into the string key used by the
			// buckets and id sets.
			string id = entityToRecord.Id + "";
			SpcfEntityType entityType = entityToRecord.EntityInfo.Definition;
			
			// There is one bucket per entity type, keyed by id. Equal ids under different types
			// are kept as separate entries.
			SpcfHashMap<string, SpcfEntity> saveEntityByIDBucket = 
				mSaveEntityBuckets.GetItem(entityType);
			if (saveEntityByIDBucket == null) 
			{
				saveEntityByIDBucket = SpcfHashMap<string, SpcfEntity>.CreateInstance();
				mSaveEntityBuckets.Add(entityType, saveEntityByIDBucket);
			}	
			
			// On first sighting, only new or dirty entities are stored and counted. Unchanged
			// entities are skipped and can be stored by a later sighting.
			if (!saveEntityByIDBucket.ContainsKey(id))
			{
				if (isNew || isUpdate)
				{
					// An entity that is both new and dirty is counted only as new.
					if (!isNew)
					{
						mUpdatedEntityIds.Add(id);
					} 
					else 
					{
						mNewEntityIds.Add(id);
					}
					// Store Entity in bucket
					saveEntityByIDBucket.Add(id , entityToRecord);
					
					if (mIsDebugEnabled)
					{
						Debug(
							depth, 
							"RESOLVED : Save [" + entityType.TypeName()
								+ "] Id=[" + id
								+ "] Version=[" + entityToRecord.Version + "].");
					}
				}
			} 
			else 
			{
				// A repeat sighting is ignored unless its newness conflicts with the stored entry.
				// For example, the same id seen once as new and once as not new throws, whichever
				// order they come in.
				if (isNew && !saveEntityByIDBucket.GetItem(id).EntityInfo.IsNew()) 
				{
					throw new SpcfInvalidOperationException(
						"'Entity [" + entityType.TypeName()
							+ " Id=[" + entityToRecord.Id
							+ "] Version=[" + entityToRecord.Version 
							+ "] targeted for create already recorded for update.");
				} 
				else if (!isNew && saveEntityByIDBucket.GetItem(id).EntityInfo.IsNew()) 
				{
					throw new SpcfInvalidOperationException(
						"'Entity [" + entityType.TypeName()
							+ " Id=[" + entityToRecord.Id
							+ "] Version=[" + entityToRecord.Version 
							+ "] targeted for update already recorded for create.");
				}
			}
		}
		
		/// <summary>
		/// Record the supplied {link SpcfEntity}. Store the {link SpcfEntity} in the {link SpcfMap} buckets.
		/// The buckets are used to flip from CompositionChild to Parent(e.g. composition-grandfather) if needed.
		/// </summary>
		/// <param name="entityToRecord"> The {link SpcfEntity} to record for {link Repository} delete operation. </param>
		/// <param name="depth">
		/// The depth , relative to the initial {link SpcfEntity}, at the point where
		/// the generational switch occurred. This information is used to determine where
		/// to reposition variables as we change depth through parent/child switching.
		/// </param>
		/// <exception cref="SpcfInvalidOperationException">
		/// If the {link SpcfEntity} targeted for delete has yet to be saved.
		/// </exception>
		private void RecordEntityForDelete(SpcfEntity entityToRecord, int depth)
		{
			SpcfEntityType entityType = entityToRecord.EntityInfo.Definition;
			SpcfHashMap<string, SpcfEntity> deleteEntityByIDBucket = 
				mDeleteEntityBuckets.GetItem(entityType);
			
			// An entity with a null id cannot be keyed in a bucket or deleted, so it is rejected
			// just like a new one.
			if (entityToRecord.EntityInfo.IsNew() || entityToRecord.Id == null)
			{
				throw new SpcfInvalidOperationException(
					"Entity [" + entityType.TypeName() 
						+ " targeted for delete has yet to be saved.");
			}
			
			string id = entityToRecord.Id + "";
			if (deleteEntityByIDBucket == null) 
			{
				deleteEntityByIDBucket = SpcfHashMap<string, SpcfEntity>.CreateInstance();
				mDeleteEntityBuckets.Add(entityType, deleteEntityByIDBucket);
			}	
			
			// An entity reached more than once is recorded only on its first sighting; later
			// sightings are ignored silently.
			if (!deleteEntityByIDBucket.ContainsKey(id))
			{
				deleteEntityByIDBucket.Add(id , entityToRecord);
			
				if (mIsDebugEnabled)
				{
					Debug(
						depth, 
						"RESOLVED : Delete Entity=[" + entityType.TypeName()
							+ "] Id=[" + id + "] Version=[" + entityToRecord.Version + "].");
				}
			}
		}
		
		/// <summary>
		/// Visits the supplied data object.
		/// </summary>
		/// <param name="dataObject"> The data object to visit. </param>
		/// <param name="depth">
		/// The depth, relative to the initial {link SpcfEntity}, at the point where
		/// the generational switch occurred. This information is used to determine where
		/// to reposition variables as we change depth through parent/child switching.
		/// </param>
		public virtual void VisitDataObject(object dataObject, int depth)
		{
			if (mIsDebugEnabled)
			{
				string dataObjType = (dataObject == null ? "<null>" : SpcfClass.CreateInstance(dataObject).FullName);
				Debug(depth, "Visit Data Object: '" + dataObjType + "'.");
			}
		}

		/// <summary>
		/// Visits the supplied data property.
		/// </summary>
		/// <param name="owningEntity"> The property's owning {link SpcfEntity}. </param>
		/// <param name="abstractPropertyDefinition">
		/// The property's {link SpcfAbstractPropertyDefinition}.
		/// </param>
		/// <param name="propertyValue"> The property value. </param>
		/// <param name="depth">
		/// The depth, relative to the initial {link SpcfEntity}, at the point where
		/// the generational switch occurred. This information is used to determine where
		/// to reposition variables as we change depth through parent/child switching.
		/// </param>
		public virtual void VisitProperty(SpcfEntity owningEntity, SpcfAbstractPropertyDefinition abstractPropertyDefinition, object propertyValue, int depth)
		{
			if (mIsDebugEnabled)
			{
				Debug(
					depth, 
					"Visit Property: owning Entity: '"
						+ owningEntity.EntityInfo.Definition.TypeName()
						+ "', Property: '" + abstractPropertyDefinition.Name
						+ "', Property Value: '"
						+ (propertyValue == null ? "<null>" : propertyValue + "")
						+ "'.");
			}
		}

		/// <summary>
		/// Validates the supplied property.
		/// </summary>
		/// <param name="owningEntity"> The property's owning {link SpcfEntity}. </param>
		/// <param name="propertyDefinition">
		/// The property's {link SpcfAbstractPropertyDefinition}.
		/// </param>
		/// <param name="propertyValue"> The property value. </param>
		public virtual void ValidateProperty(SpcfEntity owningEntity, SpcfAbstractPropertyDefinition propertyDefinition, object propertyValue)
		{
			if (mIsDebugEnabled)
			{
				Debug(
					4, 
					"Validate Property: ["
						+ (propertyDefinition == null 
							? "<null>" 
							: propertyDefinition.EntityInfo.Definition.TypeName()) 
						+ "] is "
						+ (propertyValue == null ? "<null>" : "populated")
						+ " owned by Entity ["
						+ owningEntity.EntityInfo.Definition.TypeName() + "]");
			}
		}
		
		/// <summary>
		/// Resolves the graph of {link SpcfEntity} or specifically initiates the process of
		/// visiting each {link SpcfEntity} in the graph.
		/// </summary>
		private void Resolve(SpcfRepository.Operation operationName)
		{
			// The operation is set before IsGraphResolved runs, because that check reads it and
			// creates the bucket map for it.
			mOperationName = operationName;
			
			// Each operation is resolved at most once per instance. Switching back to an operation
			// resolved earlier does not revisit the graph.
			if (IsGraphResolved())
			{
				return;
			}
			
			for (int index = 0; index < mEntitiesToResolve.Length; index++)
			{
				mCurrentEntity = mEntitiesToResolve[index];
				
				if (mIsDebugEnabled)
				{
					Debug(
						0, 
						"Resolving Entity: ["
						+ mCurrentEntity.EntityInfo.Definition.TypeName() 
						+ "] ID=[" + mCurrentEntity.Id + "]");
				}
				
				if (mCurrentEntity != null)
				{
					// Buckets are shared across all initial entities, so an entity reachable from
					// several roots is recorded once.
					mCurrentEntity.Visit(this, true);
				}
			}
		}
		
		/// <summary>
		/// Determines if the Entity object graph has been resolved.
		/// </summary>
		/// <returns>
		/// <c>true</c> if object graph has been resolved; otherwise <c>false</c>
		/// </returns>
		private bool IsGraphResolved()
		{
			bool isResolved = false;
				
			// With no operation set yet, the result is false and nothing is created.
			if (mOperationName == null) 
			{
				return isResolved;
			}
			
			if (mOperationName.Value() == SpcfRepository.Operation.Save) 
			{
				// Side effect: the first check for an operation creates its bucket map and returns
				// false. Every later check returns true, even if the traversal after it threw
				// partway. Resolve must therefore be the first caller of this check.
				if (mSaveEntityBuckets == null) 
				{
					mSaveEntityBuckets = SpcfHashMap<SpcfEntityType, SpcfHashMap<string, SpcfEntity>>.CreateInstance();
				} 
				else 
				{
					isResolved = true;
				}
			}
			if (mOperationName.Value() == SpcfRepository.Operation.Delete) 
			{
				if (mDeleteEntityBuckets == null) 
				{
					mDeleteEntityBuckets = SpcfHashMap<SpcfEntityType, SpcfHashMap<string, SpcfEntity>>.CreateInstance();
				} 
				else 
				{
					isResolved = true;
				}
			}
		
			return isResolved;
		}
		
		/// <summary>
		/// Builds a description of the {link SpcfEntity} that will be resolved.
		/// </summary>
		/// <returns>
		/// The {link SpcfEntity} that will be resolved.
		/// </returns>
		private string PrintEntitiesToResolve()
		{
			string entityHeader = "";
			foreach(SpcfEntity entityToResolve in mEntitiesToResolve)
			{
				entityHeader = entityHeader + "(Type=[" + entityToResolve.EntityInfo.Definition.TypeName()
								+ "] Id=[" + entityToResolve.Id + ") ";
			}
			return entityHeader;
		}

		/// <summary>
		/// Gets an {link SpcfArray} of {link SpcfEntity} the is contributing to the
		/// {link Repository} save or delete operation.
		/// <p class="">
		/// Note:
		/// This method will result in invoking the resolver (if needed) to build an object graph
		/// of all the visited {link SpcfEntity}.
		/// If the resolver has already resolved the object graph the results of the prior
		/// resolution pass will be used.
		/// </p>
		/// </summary>
		/// <returns>
		/// An {link SpcfArray} of {link SpcfEntity}
		/// <c>null</c> if there are no {link SpcfEntity} being resolved for {link Repository} operation.
		/// </returns>
		public virtual SpcfCollection<string> GetResolvedNew(SpcfRepository.Operation operationName)
		{
			// Resolves when the operation differs from the last one used. For the same operation,
			// the buckets already exist, so IsGraphResolved returns true and no new pass runs.
			if (mOperationName != operationName || !IsGraphResolved())
			{
				Resolve(operationName);
			}
			
			// The same set object is returned each time. It is filled only while resolving Save,
			// so after a Delete it still holds ids from an earlier Save, or stays empty.
			return mNewEntityIds;
		}
		
		/// <summary>
		/// Gets an {link SpcfArray} of {link SpcfEntity} the is contributing to the
		/// {link Repository} save or delete operation.
		/// <p class="">
		/// Note:
		/// This method will result in invoking the resolver (if needed) to build an object graph
		/// of all the visited {link SpcfEntity}.
		/// If the resolver has already resolved the object graph the results of the prior
		/// resolution pass will be used.
		/// </p>
		/// </summary>
		/// <returns>
		/// An {link SpcfArray} of {link SpcfEntity}
		/// <c>null</c> if there are no {link SpcfEntity} being resolved for {link Repository} operation.
		/// </returns>
		public virtual SpcfCollection<string> GetResolvedUpdated(SpcfRepository.Operation operationName)
		{
			if (mOperationName != operationName || !IsGraphResolved())
			{
				Resolve(operationName);
			}
			
			return mUpdatedEntityIds;
		}
		
		/// <summary>
		/// Gets an {link SpcfArray} of {link SpcfEntity} the is called in the {link Repository}
		/// save or delete operation.
		/// <p class="">
		/// Note:
		/// This method will result in invoking the resolver (if needed) to build an object graph
		/// of all the visited {link SpcfEntity}.
		/// If the resolver has already resolved the object graph the results of the prior
		/// resolution pass will be used.
		/// </p>
		/// </summary>
		/// <returns>
		/// An {link SpcfArray} of {link SpcfEntity}
		/// <c>null</c> if there were no {link SpcfEntity} being resolved.
		/// </returns>
		public virtual SpcfEntity[] GetResolvedAll(SpcfRepository.Operation operationName)
		{
			if (mOperationName != operationName || !IsGraphResolved())
			{
				Resolve(operationName);
			}
			
			// Rebuilt from the buckets on every call, so each call returns a new array.
			mAllResolvedEntities = ArrayOfAllResolvedEntities;
			
			return mAllResolvedEntities;
		}
		
		/// <summary>
		/// Reports the key states of the {link SpcfEntity}, new, updated or updated in scope (updated
		/// because of composition scope updates).
		/// </summary>
		/// <param name="entity">
		/// The {link SpcfEntity} to test its state.
		/// </param>
		/// <returns>
		/// The {link SpcfEntity} key states using a String description.
		/// </returns>
		private string ReportEntityState(SpcfEntity entity)
		{
			// Returns an empty string when debug logging is off.
			string reportEntityState = "";

			if (sLogger.IsDebugEnabled())
			{
				// Examples: new and dirty gives "NEW AND UPDATED"; dirty and dirty in scope gives
				// "UPDATED AND UPDATED IN SCOPE".
				reportEntityState = "UNCHANGED";
				if (entity.EntityInfo.IsNew())
				{
					reportEntityState = "NEW";
				}
				if (entity.EntityInfo.IsDirty())
				{
					if (reportEntityState.Equals("UNCHANGED")) 
					{
						reportEntityState = "UPDATED"; 
					} 
					else
					{
						reportEntityState = reportEntityState + " AND UPDATED";
					}
				}
				if (entity.EntityInfo.IsDirtyInScope())
				{
					if (reportEntityState.Equals("UNCHANGED")) 
					{
						reportEntityState = "UPDATED IN SCOPE"; 
					} 
					else 
					{
						reportEntityState = reportEntityState + " AND UPDATED IN SCOPE";
					}
				}
			}

			return reportEntityState;
		}
		
		/// <summary>
		/// Gets an {link SpcfArray} all the {link SpcfEntity} that are contributing
		/// to the {link Repository} operation.
		/// </summary>
		/// <value>
		/// An {link SpcfArray} of {link SpcfEntity} all Entity
		/// </value>
		private SpcfEntity[] ArrayOfAllResolvedEntities
		{
			get 
			{
				ISpcfIterator<SpcfPair<SpcfEntityType, SpcfHashMap<string, SpcfEntity>>> entityByTypeIterator = null;
				
				// Only the buckets of the current operation are read.
				if (mOperationName.Value() == SpcfRepository.Operation.Save)
				{
					entityByTypeIterator = mSaveEntityBuckets.Iterator;							
				}
				if (mOperationName.Value() == SpcfRepository.Operation.Delete)
				{
					entityByTypeIterator = mDeleteEntityBuckets.Iterator;							
				}
			
				SpcfArrayList<SpcfEntity> entitiesToRepository = SpcfArrayList<SpcfEntity>.CreateInstance();	
				// When the operation is neither Save nor Delete, the result is null rather than an
				// empty array.
				if (entityByTypeIterator != null)
				{					
					while (entityByTypeIterator.HasNext())
					{
						SpcfPair<SpcfEntityType, SpcfHashMap<string, SpcfEntity>> entityPair = entityByTypeIterator.Next();
						SpcfMap<string, SpcfEntity> entityByIDBucket = entityPair.ValueItem;
						// Entities are gathered bucket by bucket, so the order follows the maps'
						// iteration order, not the visit order.
						entitiesToRepository.AddAll(entityByIDBucket.ValueList);
					}
					SpcfEntity[] resolvedAllEntities = SpcfEntityArrayConstructor.ConstructArrayOfEntities<SpcfEntity>(
						entitiesToRepository.Size);
					entitiesToRepository.ToArray(resolvedAllEntities);
					
					if (mIsDebugEnabled)
					{
						Debug(
							3, 
							"RESOLVED " + resolvedAllEntities.Length 
								+ (resolvedAllEntities.Length == 1 ? " ENTITY" : " ENTITIES")
								+ " IN resolve(SpcfEntity Entity)");
						for (int i = 0; i < resolvedAllEntities.Length; i++)
						{
							Debug(
								6, 
								"         " + resolvedAllEntities[i].EntityInfo.Definition.TypeName()
									+ " Id=[" + resolvedAllEntities[i].Id 
									+ "] Version=[" + resolvedAllEntities[i].Version + "].");
						}
					}
					return resolvedAllEntities;					
				}
				return null;
			}
		}
		
		/// <summary>
		/// Gets a {link SpcfList} of {link SpcfPair}s of {link SpcfEntity} in a batch-rule consistent order.
		/// When pruning Entity from a {link SpcfList}, it is necessary to flag which Entity was pruned,
		/// that data is captured by {link SpcfPair} where left side is a {link SpcfBoolean} and the right side
		/// is a {link SpcfEntity} - <pruned consistency violation type, Entity instance>
		/// </summary>
		/// <value>
		/// A {link SpcfList} of {link SpcfPair} of {link SpcfEntity}
		/// </value>
		public virtual SpcfArrayList<SpcfPair<bool, SpcfEntity>> PrunedInitialEntities
		{
			get 
			{			
				SpcfArrayList<SpcfEntity> matchedEntities = SpcfArrayList<SpcfEntity>.CreateInstance();
				SpcfArrayList<SpcfPair<bool, SpcfEntity>> resolvedPrunedEntities = 
					SpcfArrayList<SpcfPair<bool, SpcfEntity>>.CreateInstance();
				SpcfHashSet<string> entityTempIds= SpcfHashSet<string>.CreateInstance(); 
				int matchedIndex = 0;
				int resolvedIndex = 0;
				
				if (mIsDebugEnabled)
				{
					sLogger.Debug("Prune : Start ...");
				}
				// Input order is kept, and exactly one pair is emitted per initial entity, whether
				// pruned or not.
				for (int ei = 0; ei < mEntitiesToResolve.Length; ei++)
				{
					SpcfEntity entity = mEntitiesToResolve[ei];
					
					if (mIsDebugEnabled)
					{
						sLogger.Debug(
							"Prune : Processing initial Entity ["
								+ entity.EntityInfo.Definition.TypeName()
								+ "] TempId=[" + entity.TempId + "]");
					}
					
					bool mustPrune = false; // a consistency checking, a pruning/validation process is taking place. 
					
					// Only entities kept earlier can prune later ones. Example: with [A, B, A]
					// where B lies under A, B and the second A are pruned. With [B, A], both are
					// kept.
					if (matchedEntities.Size > 0)
					{
						for (int mi = 0; mi < matchedEntities.Size; mi++)
						{
							SpcfEntity matchedEntity = matchedEntities.GetItem(mi);
							
							// A repeat of a kept root, compared by temp id.
							if (matchedEntity.TempId.Equals(entity.TempId))
							{
								if (mIsDebugEnabled)
								{
									sLogger.Debug(
										"Eliminated duplicate Entity ["
											+ entity.EntityInfo.Definition.TypeName()
											+ "] TempId=[" + entity.TempId + "]");
								}
								mustPrune = true;
								break;
							}
							
							// The temp id lies inside the graph of a root that was already kept.
							if (entityTempIds.Contains(entity.TempId))
							{
								if (mIsDebugEnabled)
								{
									sLogger.Debug(
										"Eliminated pruned duplicate Entity ["
											+ entity.EntityInfo.Definition.TypeName()
											+ "] TempId=[" + entity.TempId + "]");
								}
								mustPrune = true;
								break;
							}
						}
					}
					
					/* Determine if the initial entity is eligible to become an entity in the pruned consistency list
					 * based on consistency checking.
					 */
					if(! mustPrune)
					{
						// The index always equals the current size, so this appends.
						resolvedPrunedEntities.Add(
							resolvedIndex, new SpcfPair<bool, SpcfEntity>( /* Not pruned */ false, entity));
						resolvedIndex++;

						matchedEntities.Add(matchedIndex, entity); // Included in the pruned consistency checking list
						matchedIndex++;
						
						// Each kept entity gets its own full traversal. The graphs of pruned
						// entities are never added to the temp-id set.
						SpcfObjectGraphMatcher objectGraphMatcher = new SpcfObjectGraphMatcher(entity);
						entityTempIds.AddAll(objectGraphMatcher.VisitedEntityTempIds);
						
						if (mIsDebugEnabled)
						{
							sLogger.Debug(
								"Prune : FINAL Entity ["
									+ entity.EntityInfo.Definition.TypeName()
									+ "] TempId=[" + entity.TempId + "]");
						}
					}
					else
					{
						resolvedPrunedEntities.Add(resolvedIndex, new SpcfPair<bool, SpcfEntity>(/* Pruned */ true, entity));
						resolvedIndex++;
					}
				}
				if (mIsDebugEnabled)
				{
					sLogger.Debug("Prune : End ...");
				}
				return resolvedPrunedEntities;
			}
		}
	}
}
