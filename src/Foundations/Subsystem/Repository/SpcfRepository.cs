using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Component.Factory;
using Intuit.Jalrato.Foundations.Primary.Logging;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Component.Transaction;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.EntityServices;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Collection;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Query;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Exception;
using Intuit.Jalrato.Foundations.Component.Access;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository
{
    /// <summary>
    /// <para>
    /// This class encapsulates all of the logic necessary for the manipulation of <see cref="SpcfEntity"/> objects. This
    /// class replaces the concept of DAOs and abstracts away from the caller all of the persistence and object graph
    /// management. This class acts as a top level client for the various services and components of the SPCF architecture and
    /// orchestrates the various modules throughout the architecture to accomplish its objectives.
    /// </para>
    /// <para>
    /// Most of the public members of this interface are based on a generic method. These generic methods do not inspect the
    /// type of the entity that is passed as a parameter at runtime. In other words, the will not figure out what the runtime
    /// type is that an entity object has and depending on that runtime type perform one kind operation or another.
    /// Implementations of this interface are generic and follow generic orchestration and session management code paths.
    /// Implementations of this interface are also agnostic concerning entity types and need not to be aware of subtypes of
    /// the <see cref="SpcfEntity"/> family of abstract entity types. This is important because any inspection code would break
    /// extensibility. Agnostic generic orchestration and session code will allow any new entity types that are created or
    /// reengingered to be supported by an existing implementation. (There are exceptions to this norm and any such exceptions
    /// are documented for the method in question.)
    /// </para>
    /// <para>
    /// The "process" for object-relational mapping (ORM) of the SPCF involves the principled application of inversion of
    /// control (IoC) design techniques encapsulated via separation of concerns (SoC) modules that are focused on different
    /// aspects of the overall problem. The abstraction & generalization that naturally occurs as an intention of the
    /// cross-layer architecture of the SPCF unavoidable creates a more general layer that can be used to manipulate objects in
    /// a general way. There is a constant currency of generated object for consumptions throughout this architecture and the
    /// IoC/SoC objectives of this architecture are to provide the ability to operate on those objects independently from all
    /// of the other modules within the architecture.
    /// </para>
    /// </summary>
    public sealed class SpcfRepository : ISpcfRepository, ISpcfMetadataAccess, ISpcfMetadataRetrieval, ISpcfProxyInfo
    {
        /// <summary>
        /// The repository log.
        /// </summary>
        private static readonly SpcfLogger Logger = SpcfLogManager.GetLogger(typeof(SpcfRepository));

        /// <summary>
        /// The "save" operation.
        /// </summary>
        public static readonly Operation SaveOperation = new Operation(Operation.Save);

        /// <summary>
        /// The "delete" operation.
        /// </summary>
        public static readonly Operation DeleteOperation = new Operation(Operation.Delete);

        /// <summary>
        /// The static entity type.
        /// </summary>
        public static readonly EntityType StaticEntityType = new EntityType(EntityType.Static);

        /// <summary>
        /// The dynamic entity type.
        /// </summary>
        public static readonly EntityType DynamicEntityType = new EntityType(EntityType.Dynamic);

        /// <summary>
        /// The dynamic freestanding entity type.
        /// </summary>
        public static readonly EntityType FreestandingDynamicEntityType = new EntityType(EntityType.FreestandingDynamic);

        /// <summary>
        /// The CRUD delegate for the entire <see cref="SpcfRepository"/> instance.
        /// </summary>
        private static ISpcfCrudDelegate sCrudDelegate = null;

        /// <summary>
        /// Default constructor for <see cref="SpcfRepository"/> object.
        /// </summary>
        public SpcfRepository()
        {
        }

        #region public static methods

        /// <summary>
        /// Initializes CRUD delegate for the entire <see cref="SpcfRepository"/> instance.
        /// </summary>
        /// <param name="crudDelegate">CRUD delegate.</param>
        /// <returns>True if CRUD delegate was set; False if CRUD delegate was not set - likely because it has already been
        /// set and implementation does not allow multiple "setters".</returns>
        public static bool InitializeCrudDelegate(ISpcfCrudDelegate crudDelegate)
        {
            // A null delegate is rejected before the lock, so the stored delegate is never null
            // once it has been set.
            SpcfParamValidator.CheckIsNotNull(crudDelegate, "crudDelegate",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            // Locking on the type stops two callers from both seeing an unset delegate and both
            // assigning one.
            lock (typeof(SpcfRepository))
            {
                if (sCrudDelegate != null)
                {
                    // Set-once: a later call leaves the first delegate in place and reports false.
                    return false;
                }
                sCrudDelegate = crudDelegate;
                return true;
            }
        }

        /// <summary>
        /// Determines whether CRUD delegate was set for this Repository instance.
        /// </summary>
        /// <returns>True if CRUD delegate set; False otherwise.</returns>
        public static bool IsCrudDelegateSet()
        {
            // Nothing in this class clears the delegate, so once this returns true it stays true.
            return sCrudDelegate != null;
        }

        #endregion public static methods

        #region public instance methods

        #region methods for the manipulation of persistent entities via modification operations

        /// <summary>
        /// <para>
        /// Updates the state of the persistent entity(s) represented by the supplied entities. If the ID of the supplied
        /// entity(s) is/are not null and not transient, then this method updates the persistent state of the entity(s) that is/are
        /// associated with that ID. This operation allows the caller to alter properties and association that exist and change
        /// them to "new" objects. The operator is able to override the established objects that exist for the graphs of instances
        /// that are created by the user of the client-side POJO Entities. Two parameters supported by this overloaded version of the
        /// store method are as follows.
        /// </para>
        /// <para>
        /// "isInputEntityNew" will provide a hint to the save operation as to whether the object materialized by this client is
        /// new or existing. If new, then the store method will first try and find an existing persistent object that matches by the
        /// domain specific unique identifier of "ID". If found, that persisted object will then be used in conjunction with the
        /// "new object" coming from the client. If no object could be found that has the same value for the database primary
        /// key called "ID", then the supplied entity will be used. If this parameter is "false", then the object being supplied by
        /// this request have a "database managed principled primary key" that exists, and hence the existing can be used right away.
        /// </para>
        /// <para>
        /// "processGraph" will provide a hint to the save operation as to whether the entity supplied should have its persistent
        /// state saved alone (true) or should the graph of this entity be taken into consideration (false) and the persistence of
        /// each node in this "graph" would apply to the corresponding element in the persisted state of the entity that is the
        /// root of this graph. "NULLIFY" and other custom delete cascades will not be applied.
        /// </para>
        /// </summary>
        /// <param name="entity">Entity to save.</param>
        /// <returns>Saved entity.</returns>
        private SpcfEntity SaveOne(SpcfEntity entity, bool isInputEntityNew, bool processGraph)
        {
            // Proxy status compares the runtime type with the actual type reported by the entity
            // service; "NA" means the entity is not a proxy.
            if (Logger.IsDebugEnabled())
            {
                Logger.Debug("    isProxy=" + (!entity.GetType().Equals(GetActualType(entity)) ? "Yes" : "No"));
                Logger.Debug("    Type=" + entity.GetType());
                Logger.Debug("    ActualType=" + GetActualType(entity));
                Logger.Debug("    isProxyInitialized=" + (entity.GetType().Equals(GetActualType(entity)) ? "NA" : IsInitialized(entity) ? "Yes" : "No"));

                Logger.Debug("saveOne(isNew=" + (isInputEntityNew ? "Yes" : "No")
                    + ", processGraph=" + (processGraph ? "Yes" : "No")
                    + ") - Enter to Save Entity [" + entity.EntityInfo.Definition.TypeName() + "] Id=[" + entity.Id
                    + "] Version=[" + entity.Version + "]");
            }

            SpcfEntity explicitEntityToSave = entity;
    
            /*
             * [Ticket# 775318] The entity here can be of static extended type (base type = entity)!
             * We cannot persist entity type of entity, so we persist extension type instead (via actual type of the object).
             * After persistence, we will return the original entity type (extension of entity) back to the client.
             */
            bool isExtensionType = entity.EntityInfo.Definition.IsExtension();
            if (isExtensionType)
            {
                // An extension is not persisted itself. Its extended entity is saved instead, and
                // the extension is taken back out of the saved entity near the end, so the caller
                // receives the type that was passed in.
                explicitEntityToSave = explicitEntityToSave.EntityInfo.ExtendedEntity;
            }

            SpcfEntity compositionParent = GetRootCompositionParent(explicitEntityToSave);
            // GetRootCompositionParent returns its own argument when there is no parent, so that
            // case is turned into null here. From this point a non-null compositionParent means
            // the entity is a composition child, and the root parent is what gets persisted.
            if (compositionParent == explicitEntityToSave)
            {
                compositionParent = null;
            }

            // Keep the entity the caller asked to save, already unwrapped from any extension.
            // After the whole root parent is saved, the matching child can then be picked out of
            // the result by Id.
            SpcfEntity compositionChild = explicitEntityToSave;
            if (compositionParent != null)
            {
                explicitEntityToSave = compositionParent;

                if (processGraph)
                {
                    if (isInputEntityNew && compositionChild.Id == null
                        && !compositionChild.EntityInfo.Definition.IsExtension())
                    {
                        // A new child with no Id gets a random unique Id before its root parent is
                        // saved. The child is found again in the saved parent only by Id, so
                        // without one it could not be located and the caller would get nothing
                        // back. Children whose definition is an extension are left as they are.
                        EntityHelper.SetId(compositionChild, SpcfUniqueId.GenerateRandomUniqueId());
                    }
                }
            }

            SpcfEntity savedEntity = null;
            // Without a CRUD delegate the entity service saves the entity directly. No graph
            // resolution or cascade walk happens on this path.
            if (!IsCrudDelegateSet())
            {
                // bypass Object Graph Processing - let it happen for each object graph member by repository clients
                if (Logger.IsDebugEnabled())
                {
                    Logger.Debug("saveOne() - Save direct to EntityService, " + ReportEntityState(explicitEntityToSave)
                        + " " + explicitEntityToSave.EntityInfo.Definition.TypeName() + "] Id=["
                        + explicitEntityToSave.Id + "] Version=[" + explicitEntityToSave.Version + "]");
                }
                // Proxies are unwrapped before they reach the entity service.
                savedEntity = EntityService.Save<SpcfEntity>(
                    (SpcfEntity)GetActualObject(explicitEntityToSave));
            }
            else
            {
                // Object Graph Processing will be required
                SpcfEntity[] entityArray = new SpcfEntity[1];
                // The delegate works on arrays, so the single entity is wrapped in a one-element
                // array after proxy unwrapping.
                entityArray[0] = (SpcfEntity)GetActualObject(explicitEntityToSave);

                // examine graph
                SpcfObjectGraphResolver saveObjectGraphResolver = null;

                if (processGraph)
                {
                    if (Logger.IsDebugEnabled())
                    {
                        Logger.Debug("saveOne() Examining object graph of root " + ReportEntityState(explicitEntityToSave)
                            + " EntityToSave," + explicitEntityToSave.EntityInfo.Definition.TypeName() + "] Id=["
                            + explicitEntityToSave.Id + "] Version=[" + explicitEntityToSave.Version + "]");
                    }

                    saveObjectGraphResolver = new SpcfObjectGraphResolver(explicitEntityToSave);
                    // The resolver is built, and asked for new entities, before the delegate call.
                    // ProcessObjectGraphForSave reads the same resolver after the root has been
                    // persisted. When saving a composition child, the resolver covers the graph of
                    // the root parent, not the child alone.
                    saveObjectGraphResolver.GetResolvedNew(SaveOperation);
                }

                // explicit save - pass new if called from repository save() and is new object
                // delegate the save to repository's subsystem
                bool createRequested = false;
                if (isInputEntityNew)
                {
                    SpcfEntity[] entities = null;
                    // The caller's entity is new, but the array may hold its root composition
                    // parent instead. An existing parent must be updated. Create is used only when
                    // there is no composition parent or when the parent is itself new.
                    if (!entityArray[0].EntityInfo.IsNew() && compositionParent != null)
                    {
                        entities = CrudDelegate.Update(entityArray);
                    }
                    else
                    {
                        createRequested = true;
                        entities = CrudDelegate.Create(entityArray);
                    }
                    // Only the first element of the delegate's result is read. The delegate is
                    // expected to return one entity per input, in input order.
                    savedEntity = entities[0];
                }
                else
                {
                    savedEntity = CrudDelegate.Update(entityArray)[0];
                }

                if (Logger.IsDebugEnabled())
                {
                    Logger.Debug("saveOne() - Persisted Entity [" + savedEntity.EntityInfo.Definition.TypeName()
                        + "] Id=[" + savedEntity.Id + "] Version=[" + savedEntity.Version
                        + "] via CRUD Delegate" + (createRequested ? " create()" : " update()")
                        + " method.");
                }

                // process cascades and composition etc
                if (processGraph)
                {
                    // Graph members are saved only after the root has been persisted. Each goes
                    // through SaveOne with graph processing off, so the walk does not recurse.
                    ProcessObjectGraphForSave(saveObjectGraphResolver, savedEntity);
                }
            }

            // Prepare the return value...
            if (compositionParent != null)
            {
                // [Ticket# 307899] - If the incoming entity is a composition child, locate the actual object that was
                // saved within the composition parent and return that object.
                savedEntity = GetCompositionChildById(savedEntity, compositionChild);
            }

            /*
             * [Ticket# 775318] Normalize the returned entity back to the static extension type.
             * This was the basically in order to match the behaviors in the SPCF.Net counterpart.
             * Users are expecting the savedEntity to be the type of the entity passed in by the caller.
             * In our case, it will be an Extension.
             * 
             *  - WHY Jump though so many hoops here???
             *  We could have caused the privateSaveOne function to return 'entity' all along, since it was
             *  not actually doing anything to modify the static type itself.  We delegated all everything
             *  to the specific entity service instance which would do the necessary processing on it's on.
             *  The returned result (from the entity service) will probably have matched the input copy as
             *  well.
             *  
             *  However, we decided to keep this behavior "just in case" we ever wanted to change 
             *  the input argument during processing.  For example, if we ever implemented an upsert behavior
             *  where already persisted entity was returned instead of what the client passed in, then
             *  we would need to setup the returned value to match the expected static type.
             *  
             *  The following logic Handles all these cases and ensures that the returned value is the
             *  static type that the user expects.
             */
            if (isExtensionType)
            {
                // Turn the result back into the caller's extension type. The entity's actual type
                // is used rather than its runtime type, which may be a proxy type.
                savedEntity = savedEntity.GetExtension(GetActualType(entity));
            }

            /*
             * IMPORTANT: We could return a 'Proxy' as the returned entity - SpcfDynamicPropertyValues will throw an
             * exception if the actual object is not the expected type. This requires us to check
             * the actual type and perform an automatic cast if necessary.
             */
            object obj = GetActualObject(savedEntity);
            // The saved entity may come back as a proxy. It is unwrapped here so callers get the
            // real entity, and anything that is not an SpcfEntity is rejected.
            if (obj is SpcfEntity)
            {
                savedEntity = (SpcfEntity)obj;
            }
            else
            {
                throw new SpcfInvalidOperationException("Expected a SpcfEntity return object, but got a object of type "
                    + GetActualType(obj));
            }

            if (Logger.IsDebugEnabled())
            {
                Logger.Debug("saveOne(isNew=" + (isInputEntityNew ? "Yes" : "No")
                    + ", processGraph=" + (processGraph ? "Yes" : "No")
                    + ") - Exit with return Entity [" + savedEntity.EntityInfo.Definition.TypeName() + "] Id=["
                    + savedEntity.Id + "] Version=[" + savedEntity.Version + "]");
            }

            return savedEntity;
        }

        /// <summary>
        /// Saves specific instances of <see cref="SpcfDynamicEntityType"/>.
        /// </summary>
        /// <param name="dynamicEntityTypes">Array of dynamic entity types to save.</param>
        /// <returns>Saved dynamic entity types.</returns>
        private SpcfDynamicEntityType[] Save(SpcfDynamicEntityType[] dynamicEntityTypes)
        {
            // The result array has the same length as the input and is filled by input position.
            SpcfDynamicEntityType[] savedDynamicEntities = new SpcfDynamicEntityType[dynamicEntityTypes.Length];

            ISpcfEntityService entityService = EntityService;

            if (!IsCrudDelegateSet())
            {
                // bypass Object Graph Processing - let it happen for each object graph member by repository clients
                SpcfEntity[] entities = entityService.Save<SpcfDynamicEntityType>(dynamicEntityTypes);
                // Results from the entity service are taken to line up one for one with the input.
                for (int i = 0; i < entities.Length; ++i)
                {
                    savedDynamicEntities[i] = (SpcfDynamicEntityType)SpcfSystem.CastToObject(entities[i]);
                }
            }
            else
            {
                // Both work arrays are sized for the worst case and trimmed with Array.Resize
                // before use, so the delegate never receives trailing null slots.
                SpcfDynamicEntityType[] createEntities = new SpcfDynamicEntityType[dynamicEntityTypes.Length];
                SpcfDynamicEntityType[] updateEntities = new SpcfDynamicEntityType[dynamicEntityTypes.Length];

                // Records which batch each input went into, so results can be put back at the
                // input positions. Example: inputs [new A, old B, new C] give create [A, C] and
                // update [B]. On the way back, index 0 takes created[0], index 1 takes updated[0]
                // and index 2 takes created[1].
                bool[] isCreated = new bool[dynamicEntityTypes.Length];

                // Partition entities to create or update
                int createCount = 0;
                int updateCount = 0;
                int i;
                for (i = 0; i < dynamicEntityTypes.Length; ++i)
                {
                    if (dynamicEntityTypes[i].EntityInfo.IsNew())
                    {
                        createEntities[createCount] = dynamicEntityTypes[i];

                        isCreated[i] = true;
                        ++createCount;
                    }
                    else
                    {
                        updateEntities[updateCount] = dynamicEntityTypes[i];

                        isCreated[i] = false;
                        ++updateCount;
                    }
                }

                // Create and update entities
                SpcfEntity[] createdEntities = null;
                SpcfEntity[] updatedEntities = null;
                // A batch is sent only when it has members. For an empty input neither delegate
                // method is called and an empty array is returned.
                if (createCount > 0)
                {
                    Array.Resize(ref createEntities, createCount);
                    createdEntities = CrudDelegate.Create(createEntities);
                }
                if (updateCount > 0)
                {
                    Array.Resize(ref updateEntities, updateCount);
                    updatedEntities = CrudDelegate.Update(updateEntities);
                }

                // Organize returned result
                createCount = 0;
                updateCount = 0;
                for (i = 0; i < dynamicEntityTypes.Length; ++i)
                {
                    if (isCreated[i])
                    {
                        savedDynamicEntities[i] = (SpcfDynamicEntityType)SpcfSystem.CastToObject(createdEntities[createCount]);
                        ++createCount;
                    }
                    else
                    {
                        savedDynamicEntities[i] = (SpcfDynamicEntityType)SpcfSystem.CastToObject(
                            updatedEntities[updateCount]);
                        ++updateCount;
                    }
                }
            }
            return savedDynamicEntities;
        }

        /// <summary>
        /// Stores the an entity, where the type of the entity is supplied as part of the type parameter of this method. In this
        /// form the store method returns an identical instance of the same type that was supplied as to this method. Should the
        /// caller would like to use a less restrictive form the overloaded version of this method may be used. If firm typing
        /// is not a requirement of the caller, the "ISpcfEntity store(ISpcfEntity)" method may be employed. 
        /// </summary>
        public T Save<T>(T entity) where T : SpcfEntity
        {
            SpcfParamValidator.CheckIsNotNull(entity, "entity",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            SpcfEntity inEntity = entity;
            // This initialisation only satisfies definite assignment, because the compiler cannot
            // see that ThrowPublicException never returns.
            T outEntity = default(T);

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                // Begin is inside the try, so a failure while beginning still reaches
                // ThrowPublicException and its rollback.
                txnMgr.Begin();
                if (Logger.IsDebugEnabled())
                {
                    Logger.Debug("save(T) - Save INPUT  Entity [" + inEntity.EntityInfo.Definition.TypeName()
                        + "] Id=[" + inEntity.Id + "] Version=[" + inEntity.Version + "]");
                }

                // Handle Freestanding dynamic entities
                if (inEntity.EntityInfo.IsFreestandingDynamicEntity())
                {
                    // [Ticket# 775319] Do not use locally stored metadata - get it freshly from the persistence layer.
                    outEntity = EntityService.Save<T>((T)inEntity);
                }
                else
                {
                    // Freestanding dynamic entities never get here; they went straight to the
                    // entity service above without graph processing.
                    Type actualType = GetActualType(inEntity);
                    // This is an exact type comparison. Only entities whose actual type is
                    // SpcfDynamicEntityType itself take the batch path; everything else goes
                    // through SaveOne, with IsNew choosing create or update and graph processing
                    // always on.
                    if (actualType.Equals(typeof(SpcfDynamicEntityType)))
                    {
                        SpcfDynamicEntityType dyn = (SpcfDynamicEntityType)SpcfSystem.CastToObject(entity);

                        // Create single element array..
                        SpcfDynamicEntityType[] loneEntity = new SpcfDynamicEntityType[1];
                        // The batch save receives the unwrapped object, not the proxy.
                        loneEntity[0] = (SpcfDynamicEntityType)GetActualObject(dyn);

                        // The SpcfDynamicEntityType[] result is read as T[] through array
                        // covariance. This holds because T is SpcfDynamicEntityType or one of its
                        // base types here.
                        T[] outList = (T[])SpcfSystem.CastToObject(Save(loneEntity));
                        outEntity = outList[0];
                    }
                    else
                    {
                        // populate the return final entity whether it was supplied or not...
                        outEntity = (T)SaveOne(inEntity, inEntity.EntityInfo.IsNew(), true);
                    }
                }
                // Commit happens only after the chosen branch has succeeded; any exception before
                // it rolls back the whole save.
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                // ThrowPublicException throws on every path, so the logging and return below run
                // only after a successful commit.
                ThrowPublicException(e, true);
            }

            if (Logger.IsDebugEnabled())
            {
                Logger.Debug("save(T) - Saved INPUT  Entity [" + inEntity.EntityInfo.Definition.TypeName()
                    + "] Id=[" + inEntity.Id + "] Version=[" + inEntity.Version + "]");
                Logger.Debug("save(T) - Saved OUTPUT Entity [" + outEntity.EntityInfo.Definition.TypeName()
                    + "] Id=[" + outEntity.Id + "] Version=[" + outEntity.Version + "]");
            }

            return outEntity;
        }

        /// <summary>
        /// Stores the an entity, where the type of the entity is supplied as part of the type parameter of this
        /// method. In this form the store method returns an identical instance of the same type that was supplied as to this
        /// method. Should the caller would like to use a less restrictive form the overloaded version of this method may be
        /// used. If firm typing is not a requirement of the caller, the "ISpcfEntity store(ISpcfEntity[])" method may be
        /// employed. 
        /// <p/> 
        /// This method assumes hetergeneous list of element within a specific hierarchy closure - this hierarchy closure is
        /// determined by a concrete extension this designed to be an abstract type. The list of elements within a specific
        /// hierachy closure are determined by a commonly extended, static and extensible (not sealed), abstract type signature
        /// defintion.
        /// <p/>
        /// NOTE: This method currently does not preserve the order of the entities - the order of entities must be sorted. This 
        /// limitation is being examined. 
        /// </summary>
        /// <returns>
        /// The entity(s) saved to the datastore.
        /// </returns>
        public T[] Save<T>(T[] entities) where T : SpcfEntity
        {
            // The null check comes before graph resolution, so a null array never reaches the
            // resolver or a transaction.
            SpcfParamValidator.CheckIsNotNull(entities, "entities",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            // Partition calls here — while using SpcfObjectGraphResolver below iterate through the 
            // object graph to create partitions, we would rather do that first to simplify the code

            SpcfHashMap<int, T> convertedStaticEntityList = null;
            SpcfHashMap<int, T> convertedDynamicEntityList = null;
            SpcfHashMap<int, T> convertedFreestandingDynamicEntityList = null;

            // examine closure of inputs in static sense; skip updating dynamic values if they are not dirty
            SpcfObjectGraphResolver graphResolver = new SpcfObjectGraphResolver(
                entities);

            SpcfArrayList<SpcfPair<bool, SpcfEntity>> pairList = graphResolver.PrunedInitialEntities;
            int count = 0;

            foreach (SpcfPair<bool, SpcfEntity> pair in pairList)
            {
                // KeyItem marks an entity that occurs more than once in the graph closure of the
                // inputs. The index in the message is its position in the pruned list, and the
                // check runs before any transaction opens.
                if (pair.KeyItem)
                {
                    throw new SpcfInvalidOperationException("Unable to save duplicate occurrence of an Entity found in object graph closure of supplied Entity["
                        + count + "].");
                }

                SpcfEntity value = pair.ValueItem;
                // This is an exact type check, made before the freestanding check, so an entity
                // that meets both is treated as a dynamic entity type. Only this branch stores the
                // unwrapped object rather than the value as found.
                if (GetActualType(value).Equals(typeof(SpcfDynamicEntityType)))
                {
                    // Maps are created lazily, so a null map below means no entity of that kind
                    // was supplied.
                    if (convertedDynamicEntityList == null)
                    {
                        convertedDynamicEntityList = SpcfHashMap<object, object>.CreateInstance<int, T>();
                    }
                    // Keys are positions in PrunedInitialEntities and are used below as indexes
                    // into entities and outArray. The pruned list is therefore treated as aligned
                    // with the input array.
                    convertedDynamicEntityList.Add(count, (T)SpcfSystem.CastToObject(
                        GetActualObject(value)));
                }
                else if (value.EntityInfo.IsFreestandingDynamicEntity())
                {
                    if (convertedFreestandingDynamicEntityList == null)
                    {
                        convertedFreestandingDynamicEntityList = SpcfHashMap<object, object>.CreateInstance<int, T>();
                    }
                    convertedFreestandingDynamicEntityList.Add(count, (T)SpcfSystem.CastToObject(value));
                }
                else
                {
                    if (convertedStaticEntityList == null)
                    {
                        convertedStaticEntityList = SpcfHashMap<object, object>.CreateInstance<int, T>();
                    }
                    convertedStaticEntityList.Add(count, (T)SpcfSystem.CastToObject(value));
                }
                ++count;
            }

            ISpcfTransactionManager txnMgr = TransactionManager;
            T[] outArray = null;
            try
            {
                // The three kinds are saved in a fixed order: static, then freestanding, then
                // dynamic. All of it runs in one transaction, so a failure in any kind rolls back
                // the others.
                txnMgr.Begin();
                // filter results for entities that are not dynamic
                if (convertedStaticEntityList != null)
                {
                    // Each static entity is saved on its own, with full graph processing, in input
                    // order.
                    outArray = SpcfEntityArrayConstructor.ConstructArrayOfEntities<T>(entities.Length);
                    for (int i = 0; i < entities.Length; ++i)
                    {
                        if (convertedStaticEntityList.ContainsKey(i))
                        {
                            SpcfEntity soe = convertedStaticEntityList.GetItem(i);

                            SpcfEntity savedSoe = SaveOne(soe, soe.EntityInfo.IsNew(), true);
                            if(Logger.IsDebugEnabled())
                            {
                                Logger.Debug(" save(T[]) Input Static Entity [" + soe.EntityInfo.Definition.TypeName()
                                    + "] Version=[" + soe.Version + "] Id=[" + soe.Id + "]");
                                Logger.Debug(" save(T[]) Saved Static Entity [" + savedSoe.EntityInfo.Definition.TypeName()
                                    + "] Version=[" + savedSoe.Version + "] Id=[" + savedSoe.Id + "]");

                            }
                            outArray[i] = (T)SpcfSystem.CastToObject(savedSoe);
                        }
                    }
                }

                if (convertedFreestandingDynamicEntityList != null)
                {
                    // none of the free standing dynamic entities could be static
                    if (convertedFreestandingDynamicEntityList.Size == entities.Length)
                    {
                        outArray = SpcfEntityArrayConstructor.ConstructArrayOfEntities<T>(entities.Length);

                        if (Logger.IsDebugEnabled())
                        {
                            Logger.Debug(" FreeStanding Dynamic Entities ALL.. Saved to EntityService");
                        }

                        // this call will not re-create the graph
                        // [Ticket# 775319] Do not use locally stored metadata - get it freshly from the persistence layer.
                        outArray = EntityService.Save<T>(entities); 
                    }
                    else
                    {
                        if (Logger.IsDebugEnabled())
                        {
                            Logger.Debug(" FreeStanding Dynamic Entities MIX... Saved to EntityService");
                        }

                        // Reuse the array built by the static branch so the static results already
                        // placed in it are kept.
                        if (outArray == null)
                        {
                            outArray = SpcfEntityArrayConstructor.ConstructArrayOfEntities<T>(entities.Length);
                        }

                        // one or more of the free standing dynamic entities are static
                        for (int i = 0; i < entities.Length; ++i)
                        {
                            if (convertedFreestandingDynamicEntityList.ContainsKey(i))
                            {
                                SpcfEntity dfd = convertedFreestandingDynamicEntityList.GetItem(i);

                                // [Ticket# 775319] Do not use locally stored metadata - get it freshly from the persistence layer.
                                SpcfEntity savedDfd = EntityService.Save<T>((T)dfd);
                                if (Logger.IsDebugEnabled())
                                {
                                    Logger.Debug(" save(T[]) Input FD Entity [" + dfd.EntityInfo.Definition.TypeName()
                                        + "] Version=[" + dfd.Version + "] Id=[" + dfd.Id + "]");
                                    Logger.Debug(" save(T[]) Saved FD Entity [" + savedDfd.EntityInfo.Definition.TypeName()
                                        + "] Version=[" + savedDfd.Version + "] Id=[" + savedDfd.Id + "]");

                                }
                                outArray[i] = (T)SpcfSystem.CastToObject(savedDfd);
                            }
                        }
                    }
                }

                // filter results for entities that are not static and not dynamic free-standing?
                if (convertedDynamicEntityList != null)
                {
                    SpcfDynamicEntityType[] dynList = new SpcfDynamicEntityType[convertedDynamicEntityList.Size];

                    // none of the dynamic entities could be static
                    if (convertedDynamicEntityList.Size == entities.Length)
                    {
                        outArray = SpcfEntityArrayConstructor.ConstructArrayOfEntities<T>(entities.Length);
                        if (Logger.IsDebugEnabled())
                        {
                            Logger.Debug(" Dynamic Entity Types ALL.. Saved to CRUD delegate if registered");
                        }
                        for (int i = 0; i < entities.Length; ++i)
                        {
                            dynList[i] = (SpcfDynamicEntityType)SpcfSystem.CastToObject(
                                convertedDynamicEntityList.GetItem(i));
                        }

                        outArray = (T[])SpcfSystem.CastToObject(Save(dynList));
                    }
                    else
                    {
                        if (outArray == null)
                        {
                            outArray = SpcfEntityArrayConstructor.ConstructArrayOfEntities<T>(entities.Length);
                        }

                        // one or more of the dynamic entities are static
                        int dynIndex = 0;
                        // Dynamic entities are collected in ascending index order, and the scatter
                        // loop below walks the same order. The k-th result therefore lands at the
                        // index of the k-th dynamic input. Example: for [static S, dynamic D1,
                        // dynamic D2] the batch is [D1, D2], and its results go to outArray[1] and
                        // outArray[2].
                        for (int i = 0; i < entities.Length; ++i)
                        {
                            if (convertedDynamicEntityList.ContainsKey(i)) // you have a mix of dynamic and static entities
                            { // you need this to determine which are dynamic and pass along to appropriate "store" for
                                // dynamicEntityArray
                                dynList[dynIndex] = (SpcfDynamicEntityType)SpcfSystem.CastToObject(
                                    convertedDynamicEntityList.GetItem(i));
                                ++dynIndex;
                            }
                        }
                        T[] dynListResult =
                            (T[])SpcfSystem.CastToObject(Save(dynList));

                        dynIndex = 0;
                        for (int i = 0; i < entities.Length; ++i)
                        {
                            if (convertedDynamicEntityList.ContainsKey(i))
                            {
                                outArray[i] = (T)SpcfSystem.CastToObject(dynListResult[dynIndex]);
                                ++dynIndex;
                            }
                        }

                        if (Logger.IsDebugEnabled())
                        {
                            // These lines are written at Info level but appear only when debug
                            // logging is enabled.
                            Logger.Info(" save(T[]) Input DynamicEntityType values...");
                            String debugEntities = "";
                            foreach (SpcfDynamicEntityType dynEntity in dynList)
                            {
                                debugEntities += "   (Type=[" + dynEntity.EntityInfo.Definition.TypeName() + "] Id=[" + dynEntity.Id +
                                    "]) \n                                                      ";
                            }

                            Logger.Info(debugEntities);

                            Logger.Info(" save(T[]) Saved DynamicEntityType values...");
                            debugEntities = "";
                            foreach (T dynEntity in dynListResult)
                            {
                                debugEntities += "   (Type=[" + dynEntity.EntityInfo.Definition.TypeName() + "] Id=[" + dynEntity.Id +
                                    "]) \n                                                      ";
                            }
                            Logger.Info(debugEntities);
                       }
                    }
                }

                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, true);
            }
            // If no kind of entity was present, outArray stays null and null is returned.
            return outArray;
        }

        /// <summary>
        /// Removes an object or group of related objects from the persistent state of the framework. The persistent state of
        /// the supplied object is found by retrieving the domain specific "ID" field (usually a primary key, natural key) as
        /// established by the entity type definition. The client also needs to specify what delete cascades to use for their
        /// delete operation.  The current implementation of this delete method do not allow the caller to specify what
        /// cascades will be applied by this delete method but instead all objects within the transitive closure of the input
        /// are used in the cascade...
        /// </summary>
        /// <param name="entity">Entity to delete.</param>
        private void DeleteOne(SpcfEntity entity)
        {
            // Both public delete entry points share this check. In Delete(SpcfEntity) it runs
            // after Begin, so a null entity is rolled back like any other failure.
            SpcfParamValidator.CheckIsNotNull(entity, "entity",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            if (Logger.IsDebugEnabled())
            {
                Logger.Debug("    isProxy=" + (!entity.GetType().Equals(GetActualType(entity)) ? "Yes" : "No"));
                Logger.Debug("    Type=" + entity.GetType());
                Logger.Debug("    ActualType=" + GetActualType(entity));
                Logger.Debug("    isProxyInitialized=" + (entity.GetType().Equals(GetActualType(entity)) ? "NA" : IsInitialized(entity) ? "Yes" : "No"));

                Logger.Debug("deleteOne() - Enter with Entity [" + entity.EntityInfo.Definition.TypeName() + "]");
            }

            SpcfEntity entityToDelete = entity;
            /*
             * [Ticket# 775318] The entity here can be of static extended type (base type = entity)!
             * We cannot persist entity type of entity, so we persist extension type instead (via actual type of the object).
             * After persistence, we will return the original entity type (extension of entity) back to the client.
             */
            entityToDelete = GetExtendedEntity(entityToDelete);

            // Repository will throw an exception if the deleted entity object graph contains new entities
            SpcfObjectGraphMatcher graphMatcher = new SpcfObjectGraphMatcher(entityToDelete);

            SpcfArrayList<SpcfEntity> newEntities = graphMatcher.NewEntities;
            // Deleting a graph that still holds unsaved entities is refused before anything is
            // removed.
            if (newEntities.Size > 0)
            {
                throw new SpcfInvalidOperationException("Entity [" + entity.EntityInfo.Definition.TypeName()
                    + "] has a NEW entity in object-graph closure - Unable to complete Repository delete.");
            }

            // Repository will throw an exception if the deleted entity is also a composition child
            SpcfEntity compositionParent = GetImmediateParent(entityToDelete);
            // A composition child cannot be deleted on its own; it has to be removed from its
            // parent and the parent saved.
            if (compositionParent != null)
            {
                throw new SpcfInvalidOperationException("'Entity ["
                    + entityToDelete.EntityInfo.Definition.TypeName() + "] Id=[" + entity.Id
                    + "] is a composition child. Delete child through update on parent followed by Repository save.'");
            }

            // handle persistence layer as if no CRUD delegate exists
            // [Ticket# 775319] Do not use locally stored metadata - get it freshly from the persistence layer.
            if (!IsCrudDelegateSet() || entity.EntityInfo.IsFreestandingDynamicEntity())
            {
                // pass all objects in object graph to persistence layer
                EntityService.Delete((SpcfEntity)GetActualObject(entityToDelete));
            }
            else
            {
                // Reached only when a CRUD delegate is set and the caller's entity is not
                // freestanding dynamic. The freestanding test looks at the entity as passed in,
                // before extension unwrapping.
                if (Logger.IsDebugEnabled())
                {
                    Logger.Debug("deleteOne() Deleting " + ReportEntityState(entityToDelete) + " Entity=["
                        + entityToDelete.EntityInfo.Definition.TypeName() + "] Id=[" + entityToDelete.Id
                        + "] Version=[" + entityToDelete.Version + "]");
                }
                SpcfEntity[] entityArray = new SpcfEntity[1];
                entityArray[0] = (SpcfEntity)GetActualObject(entityToDelete);
                // The delegate receives a one-element array holding the unwrapped object.
                CrudDelegate.Delete(entityArray);
            }
        }

        /// <summary>
        /// <para>
        /// Removes an object or a group of related objects from the persistent state of the framework. The persistent state of
        /// the supplied object is found by retrieving the domain specific "ID" field (usually a primary key, natural key) as
        /// established by the entity type definition. The client also needs to specify what delete cascades to use for their
        /// delete operation.  The current implementation of this delete method do not allow the caller to specify what
        /// cascades will be applied by this delete method but instead all objects within the transitive closure of the input
        /// are used in the cascade...
        /// </para>
        /// <para>
        /// NOTE: This method currently does not preserve the order of the entities - the order of entities must be sorted.
        /// This limitation is being examined.this method will delete the entities in batch order, but will not be preserving
        /// the order of the entities in the delete array.  When "sorting" the entity array objects in an order that will be
        /// used for delete, and then preserving that order when the delete array is created - this guarantees "correct" ! As
        /// far as the entities being dependent on one another, that logic is not on these methods... Since the "Save" method
        /// takes care of the dependent objects, the same type of dependency will be taken care of in the delete method....  
        /// </para>
        /// </summary>
        public void Delete(SpcfEntity entity)
        {
            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                DeleteOne(entity);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, true);
            }
        }

        /// <summary>
        /// <para> 
        /// Removes an object or a group of related objects from the persistent state of the framework. The persistent state of
        /// the supplied object is found by retrieving the domain specific "ID" field (usually a primary key, natural key) as
        /// established by the entity type definition. The client also needs to specify what delete cascades to use for their
        /// delete operation.  The current implementation of this delete method do not allow the caller to specify what
        /// cascades will be applied by this delete method but instead all objects within the transitive closure of the input
        /// are used in the cascade...
        /// </para>
        /// <para>
        /// NOTE: This method currently does not preserve the order of the entities - the order of entities must be sorted.
        /// This limitation is being examined.  This method will delete the entities in batch order, but will not be
        /// preserving the order of the entities in the delete array.  When "sorting" the entity array objects in an order
        /// that will be used for delete, and then preserving that order when the delete array is created - this guarantees
        /// "correct" ! As far as the entities being dependent on one another, that logic is not on these methods... Since the
        /// "Save" method takes care of the dependent objects, the same type of dependency will be taken care of in the delete
        /// method....
        /// </para>
        /// </summary>
        public void Delete<T>(T[] entities) where T : SpcfEntity
        {
            SpcfParamValidator.CheckIsNotNull(entities, "entities",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            int freeStandingDynEntities = 0;
            foreach (T entityTemp in entities)
            {
                SpcfEntity entity = entityTemp;

                // Null elements are skipped by these checks but are never counted as freestanding,
                // so a single null keeps the array off the all-freestanding path.
                if (entity != null)
                {
                    if (entity.EntityInfo.IsFreestandingDynamicEntity())
                    {
                        ++freeStandingDynEntities;
                    }
                    // A new entity anywhere in the array aborts the delete before any transaction
                    // begins.
                    if (entity.EntityInfo.IsNew())
                    {
                        throw new SpcfInvalidOperationException("'Entity [" + entity.EntityInfo.Definition.TypeName()
                            + "] Id=[" + entity.Id + "] identified as a NEW entity - Unable to complete Repository delete.'");
                    }
                }
            }

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                // An empty array also counts as all freestanding, since 0 equals 0, and is passed
                // to the entity service as it is.
                if (freeStandingDynEntities == entities.Length)
                {
                    // all freestanding
                    txnMgr.Begin();
                    EntityService.Delete<T>(entities);
                    txnMgr.Commit();
                }
                else
                {
                    txnMgr.Begin();
                    // Repository will capture all instances from object-graph for exception handling and entity service calls
                    SpcfObjectGraphResolver graphResolver = new SpcfObjectGraphResolver(
                        entities);
                    // Entities are deleted one at a time in pruned-list order, each through
                    // DeleteOne with its own checks, all in one transaction. Every pair is
                    // deleted, whatever its KeyItem.
                    SpcfArrayList<SpcfPair<bool, SpcfEntity>> graphEntities = graphResolver.PrunedInitialEntities;

                    // seabass does not have composition support yet - no synchronization required
                    foreach (SpcfPair<bool, SpcfEntity> pair in graphEntities)
                    {
                        SpcfEntity entity = pair.ValueItem;
                        DeleteOne(entity);
                    }
                    txnMgr.Commit();
                }
            }
            catch (Exception e)
            {
                ThrowPublicException(e, true);
            }
        }

        /// <summary>
        /// Removes the object belonging to the supplied class with the matching unique ID.
        /// </summary>
        public void Delete(Type c, SpcfUniqueId id)
        {
            // Lookup and delete run in separate transactions. Nothing happens when no entity has
            // that Id.
            SpcfEntity soe = FindByIdEager<SpcfEntity>(c, id);

            if (soe != null)
            {
                Delete(soe);
            }
        }

        #endregion methods for the manipulation of persistent entities via modification operations

        #region methods for the manipulation of persistent entities via query operations

        /// <summary>
        /// Finds a lazily loaded instance of a class (any persistent class - <see cref="SpcfEntity"/> family),
        /// given the unique id. Initial setting for the loaded entity well be, no properties are initialized. Client
        /// is responsible for invoking initializePropertyFromStore for desired values.
        /// </summary>
        public T FindByIdLazy<T>(Type c, SpcfUniqueId id) where T : SpcfEntity
        {
            // Arguments are validated before the transaction begins, so invalid input never opens
            // one.
            SpcfParamValidator.CheckIsNotNull(c, "c",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
            SpcfParamValidator.CheckIsNotNull(id, "id",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            T returnEntity = default(T);

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnEntity = EntityService.FindByIdLazy<T>(c, id);
                txnMgr.Commit();
                // After the commit, dynamic entity types and dynamic property definitions are
                // replaced by the metadata the entity service holds for the same Id. A null result
                // matches neither test and is returned as null.
                if(returnEntity is SpcfDynamicEntityType)
                {
                    returnEntity = (T)SpcfSystem.CastToObject(GetEntityType(returnEntity.Id));
                }
                else if (returnEntity is SpcfDynamicPropertyDefinition)
                {
                    returnEntity = (T)SpcfSystem.CastToObject(GetPropertyDefinition(returnEntity.Id));
                }
            }
            catch (Exception e)
            {
                // Queries pass false, so an unexpected exception surfaces as
                // SpcfIllegalStateException rather than SpcfDelegatedLogicException.
                ThrowPublicException(e, false);
            }
            return returnEntity;
        }

        /// <summary>
        /// Finds a lazily loaded instance of a class (any persistent class - <see cref="SpcfEntity"/> family), given the
        /// unique id. Creates a lazily loaded instance of a class (any persistent class - <see cref="SpcfEntity"/> family) using
        /// the supplied paths to direct the traversal. For each path element of a path, the initial setting will start all
        /// properties as uninitialized except the path specification. The path elements may be traversed recursively.
        /// </summary>
        public T FindByIdLazy<T>(Type c, SpcfUniqueId id, SpcfList<SpcfPath> paths) where T : SpcfEntity
        {
            SpcfParamValidator.CheckIsNotNull(c, "c",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
            SpcfParamValidator.CheckIsNotNull(id, "id",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
            SpcfParamValidator.CheckIsNotNull(paths, "paths",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            T returnEntity = default(T);

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnEntity = EntityService.FindByIdLazy<T>(c, id, paths);
                txnMgr.Commit();
                if (returnEntity is SpcfDynamicEntityType)
                {
                    // The result gets the same metadata substitution as in the two-argument
                    // FindByIdLazy.
                    returnEntity = (T)SpcfSystem.CastToObject(GetEntityType(returnEntity.Id));
                }
                else if (returnEntity is SpcfDynamicPropertyDefinition)
                {
                    returnEntity = (T)SpcfSystem.CastToObject(GetPropertyDefinition(returnEntity.Id));
                }
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnEntity;
        }

        /// <summary>
        /// Finds a lazily loaded instance of a class (any persistent class - SpcfEntity family), given the unique id. Creates a
        /// lazily loaded instance of a class (any persistent class - SpcfEntity family) using the supplied paths to direct the
        /// traversal. For each path element of a path, the initial setting will start all properties as uninitialized except
        /// the path specification. The path elements may be traversed recursively. Support for dynamic value loads by one or
        /// all modes will also be supported with using this method.
        /// </summary>
        public T FindByIdLazy<T>(Type c, SpcfUniqueId id,
            SpcfEntityEnumerations.SpcfDynamicValuesLoadMode dynamicValuesLoadMode, SpcfList<SpcfPath> paths) where T : SpcfEntity
        {
            SpcfParamValidator.CheckIsNotNull(c, "c",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
            SpcfParamValidator.CheckIsNotNull(id, "id",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            T returnEntity = default(T);

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnEntity = EntityService.FindByIdLazy<T>(c, id, dynamicValuesLoadMode, paths);
                txnMgr.Commit();
                if (returnEntity is SpcfDynamicEntityType)
                {
                    // The result gets the same metadata substitution as in the two-argument
                    // FindByIdLazy.
                    returnEntity = (T)SpcfSystem.CastToObject(GetEntityType(returnEntity.Id));
                }
                else if (returnEntity is SpcfDynamicPropertyDefinition)
                {
                    returnEntity = (T)SpcfSystem.CastToObject(GetPropertyDefinition(returnEntity.Id));
                }
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnEntity;
        }

        /// <summary>
        /// Finds a list of lazily loaded instances of <see cref="SpcfEntity"/>s of the same type represented by the supplied
        /// <see cref="System.Type"/> parameter. All properties of all results are uninitialized except the typed id property.  For each
        /// result, SpcfEntity.initializePropertyFromStore should be used, or SpcfEntity.establishDirtyValuesRetrievalForInstance
        /// if value retrieval oversight is desired.
        /// </summary>
        public SpcfList<T> FindLazy<T>(Type c) where T : SpcfEntity
        {
            SpcfParamValidator.CheckIsNotNull(c, "c",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            SpcfList<T> returnCollection = null;

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnCollection = EntityService.FindLazy<T>(c);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnCollection;
        }
        /// <summary>
        /// Finds a list of lazily loaded instances of <see cref="SpcfEntity"/>s of the same type represented by the supplied
        /// <see cref="System.Type"/> parameter. All properties of all results are initialized except the typed ID property.
        /// For each result, <see cref="SpcfEntity.InitializePropertyFromStore()"/> should be used, or 
        /// <see cref="SpcfEntity.EstablishDirtyValuesRetrievalForInstance()"/> if value retrieval oversight is desired.
        /// <br/>
        /// NOTE: Cur Impl will ignore "paths" -- need to add the support for dynamic properties as well!
        /// The initial setting will start all properties as uninitialized except the path specification. The path
        /// elements may be traversed recursively. This is also referred to as Dehydrate.
        /// </summary>
        [Obsolete]
        public SpcfList<T> FindLazy<T>(Type c, SpcfList<SpcfPath> paths) where T : SpcfEntity
        {
            SpcfParamValidator.CheckIsNotNull(c, "c",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
            SpcfParamValidator.CheckIsNotNull(paths, "paths",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            SpcfList<T> returnCollection = null;

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnCollection = EntityService.FindLazy<T>(c, paths);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnCollection;
        }

        /// <summary>
        /// Finds a list of lazily loaded instances of <see cref="SpcfEntity"/>s that match the non-null criteria present in the
        /// supplied <see cref="ISpcfEntityCriteria"/> object. All properties of all results are initialized except the typed ID
        /// property.  For each result, <see cref="SpcfEntity.InitializePropertyFromStore()"/> should be used, or 
        /// <see cref="SpcfEntity.EstablishDirtyValuesRetrievalForInstance()"/> if value retrieval oversight is desired. The
        /// initial setting will <b>not</b> provide for population of the initial id value or any non-primitive properties label.
        /// The identified result will serve as a place marker and the method 
        /// <see cref="SpcfEntity.InitializePropertyFromStore()"/> on the given result will instantiate the value.
        /// </summary>
        /// <typeparam name="T">The entity type for some instantiation of <see cref="SpcfEntity"/>.</typeparam>
        /// <param name="criteria">The valid Seabass-based criteria for querying the persistence subsystem.</param>
        /// <returns>List of lazily loaded entities after they are saved to the persistence.</returns>
        public SpcfList<T> FindLazy<T>(ISpcfEntityCriteria criteria) where T : SpcfEntity
        {
            SpcfParamValidator.CheckIsNotNull(criteria, "criteria",
                0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);

            SpcfList<T> returnCollection = null;

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnCollection = EntityService.FindLazy<T>(criteria);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnCollection;
        }

        /// <summary>
        /// Finds a required instance of a given <see cref="SpcfEntity"/> type that must have its primary key value specified
        /// in the supplied <see cref="SpcfUniqueId"/> instance. With this method all attribute values for the given "row"
        /// queried are materialized, but not linked entities. The linked entities are "hydrated" by ensuing calls to methods
        /// on the supplied instance. The COUNT of results queried with this method is always ONE (1). If the query does not
        /// yield a result, null is returned.
        /// </summary>
        public T FindByIdEager<T>(Type c, SpcfUniqueId id) where T : SpcfEntity
        {
            // No arguments are checked here; c and id go straight to the entity service.
            T returnEntity = default(T);

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnEntity = EntityService.FindByIdEager<T>(c, id);
                txnMgr.Commit();

                if (returnEntity is SpcfDynamicEntityType)
                {
                    // The result gets the same metadata substitution as in FindByIdLazy. A missing
                    // entity comes back as null, which the Delete overloads rely on to do nothing.
                    returnEntity = (T)SpcfSystem.CastToObject(GetEntityType(returnEntity.Id));
                }
                else if (returnEntity is SpcfDynamicPropertyDefinition)
                {
                    returnEntity = (T)SpcfSystem.CastToObject(GetPropertyDefinition(returnEntity.Id));
                }
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnEntity;
        }

        /// <summary>
        /// Finds a group of <see cref="SpcfEntity"/> types defined by the supplied <see cref="System.Type"/> parameter and appropriately
        /// populates the return value with a <see cref="SpcfList"/>. With this method all attribute values for the given "row(s)"
        /// queried are materialized, but not linked entities. The linked entities are "hydrated" by ensuing calls to methods
        /// on the supplied instance.  The COUNT of results queried with this method is zero or more (0...n). If the query does
        /// not yield a result, an empty list is returned. 
        /// </summary>
        public SpcfList<T> FindEager<T>(Type c) where T : SpcfEntity
        {
            SpcfList<T> returnCollection = null;

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnCollection = EntityService.FindEager<T>(c);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnCollection;
        }

        /// <summary>
        /// Finds a list of lazily loaded instances of <see cref="SpcfEntity"/>s that match the non-null criteria present in the
        /// supplied <see cref="ISpcfEntityCriteria"/> object. All properties of all results are materialized but not the linked
        /// entities. The linked entities are "hydrated" by ensuing calls to methods on the supplied instance.  For each result,
        /// <see cref="SpcfEntity.InitializePropertyFromStore()"/> should be used, or 
        /// <see cref="SpcfEntity.EstablishDirtyValuesRetrievalForInstance()"/> if value retrieval oversight is desired. The
        /// initial setting WILL provide for population of the initial id value or any non-primitive properties label.
        /// </summary>
        /// <typeparam name="T">The entity type for some instantiation of <see cref="SpcfEntity"/>.</typeparam>
        /// <param name="criteria">The valid Seabass-based criteria for querying the persistence subsystem.</param>
        /// <returns>List of eagerly loaded entities after they are saved to the persistence.</returns>
        public SpcfList<T> FindEager<T>(ISpcfEntityCriteria criteria) where T : SpcfEntity
        {
            SpcfList<T> returnCollection = null;

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnCollection = EntityService.FindEager<T>(criteria);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnCollection;
        }

        /// <summary>
        /// Counts the number of instances of a class that are currently stored in persistent state of the entity type.
        /// </summary>
        public long Count(Type c)
        {
            long val = 0;
            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                val = EntityService.Count(c);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return val;
        }
        #endregion methods for the manipulation of persistent entities via query operations

        #region SpcfEntity metadata methods

        /// <summary>
        /// Returns true if all the entity types are read in from the database and are ready for use;
        /// false if otherwise.
        /// </summary>
        public bool IsMetadataInitialized()
        {
            // This and the other metadata pass-through calls go to the entity service without
            // opening a transaction, unlike GetDynamicEntityTypeForUpdate.
            return EntityService.IsMetadataInitialized();
        }

        /// <summary>
        /// For the given class, returns the corresponding SpcfEntityType meta-data element stored in the system.
        /// </summary>
        public SpcfEntityType GetEntityType(Type c)
        {
            return EntityService.GetEntityType(c);
        }

        /// <summary>
        /// For the given persistent id value, returns the corresponding SpcfEntityType instance that holds
        /// both the "text name" of the entity type as well the persistent "id" that identifies the given
        /// entity type.
        /// </summary>
        public SpcfAbstractEntityType GetEntityType(SpcfUniqueId id)
        {
            return EntityService.GetEntityType(id);
        }

        /// <summary>
        /// Given an identification key (internal to the persistence system) returns a SpcfDynamicEntityType instance.
        /// </summary>
        public SpcfDynamicEntityType GetDynamicEntityTypeForUpdate(SpcfUniqueId id)
        {
            SpcfDynamicEntityType soe = null;
            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                soe = EntityService.GetDynamicEntityTypeForUpdate(id);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }

            return soe;
        }


        /// <summary>
        /// For the given persistent id value, returns the corresponding SpcfPropertyDefinition instance that holds
        /// both the property definition data and the associated "entity type" object that contains it.
        /// </summary>
        public SpcfAbstractPropertyDefinition GetPropertyDefinition(SpcfUniqueId id)
        {
            return EntityService.GetPropertyDefinition(id);
        }

        /// <summary>
        ///   Reads in and returns the appropriate SpcfDynamicEntityType object, which contains all the SpcfPropertyDefinition
        /// objects describing and detailing the attributes (of supported types) of the DynamicEntityType.
        /// </summary>
        public SpcfDynamicEntityType GetDynamicEntityType(string name, string modelName, int modelVersion)
        {
            return EntityService.GetDynamicEntityType(name, modelName, modelVersion);
        }

        /// <summary>
        /// Reads in the current version of the dynamic entity type with given name and model, from the in memory model repository
        /// in the persistence subsystem.
        /// </summary>
        public SpcfDynamicEntityType GetDynamicEntityType(string name, string modelName)
        {
            return EntityService.GetDynamicEntityType(name, modelName);
        }

        /// <summary>
        /// Reads in the current version of the dynamic entity type with given name, from the in memory model repository in the
        /// persistence subsystem.
        /// </summary>
        public SpcfDynamicEntityType GetDynamicEntityType(string name)
        {
            return EntityService.GetDynamicEntityType(name);
        }

        /// <summary>
        /// Reads in all dynamic entity types for the given model name and version.
        /// </summary>
        public ISpcfDataList<SpcfDynamicEntityType> GetDynamicEntityTypes(string modelName, int modelVersion)
        {
            return EntityService.GetDynamicEntityTypes(modelName, modelVersion);
        }

        /// <summary>
        /// Reads in all dynamic entity types for the current version of the given model name. Includes deleted and non-deleted entity types.
        /// </summary>
        public ISpcfDataList<SpcfDynamicEntityType> GetDynamicEntityTypes(string modelName)
        {
            return EntityService.GetDynamicEntityTypes(modelName);
        }

        /// <summary>
        /// For the given metamodel name, answers the max version number found for all dynamic entity types that have been
        /// authored as instances of the given metamodel..
        /// </summary>
        public int GetCurrentVersion(string modelName)
        {
            return EntityService.GetCurrentVersion(modelName);
        }

        /// <summary>
        /// For the given static abstract type, returns its list of concrete specializing types.
        /// </summary>
        public ISpcfDataList<SpcfEntityType> GetSpecializingTypes(SpcfAbstractEntityType specializedEntityType)
        {
            return EntityService.GetSpecializingTypes(specializedEntityType);
        }

        /// <summary>
        /// For the given persisting type, returns its list of closed-world (that is, metamodel-based only) dynamically
        /// specialized concrete persisting types.
        ///  <p/>
        /// This method will not return "SharEntity" extensions (only open-world specializations).
        /// </summary>
        public ISpcfDataList<SpcfDynamicEntityType> GetDynamicallySpecializingTypes(SpcfAbstractEntityType specializedEntityType)
        {
            return EntityService.GetDynamicallySpecializingTypes(specializedEntityType);
        }

        /// <summary>
        /// For the given persisting type, returns its current list of static and dynamic concrete persisting extension types.
        /// This method only traverses one hop in the inheritance hierarchy.
        /// </summary>
        public ISpcfDataList<SpcfEntityType> GetExtendingTypes(SpcfAbstractEntityType extendedEntityType)
        {
            return EntityService.GetExtendingTypes(extendedEntityType);
        }

        /// <summary>
        /// For the given persisting type, returns its current list of static and dynamic concrete persisting extension types.
        /// This method traverses the full inheritance hierarchy for all concrete extending types.
        /// </summary>
        public ISpcfDataList<SpcfEntityType> GetExtendingTypesClosure(SpcfAbstractEntityType extendedEntityType)
        {
            return EntityService.GetExtendingTypesClosure(extendedEntityType);
        }

        /// <summary>
        /// For the given static type, returns its customizing dynamic type (if any). Answers <see langword=null /> if no
        /// customization is available.
        /// </summary>
        public SpcfDynamicEntityType GetCustomizingType(SpcfAbstractEntityType customizedEntityType)
        {
            return EntityService.GetCustomizingType(customizedEntityType);
        }

        /// <summary>
        /// For the given static type, returns all dynamic types that customize that type, or types that extend any concrete
        /// dynamically customized type.
        /// </summary>
        public ISpcfDataList<SpcfDynamicEntityType> GetCustomizingTypesClosure(SpcfAbstractEntityType customizedEntityType)
        {
            return EntityService.GetCustomizingTypesClosure(customizedEntityType);
        }

        /// <summary>
        /// For the given static type, returns all dynamic property definitions that customize that type, or properties that
        /// are visible and usable in association with the given type via its concrete customized extending types.
        /// </summary>
        public ISpcfDataList<SpcfDynamicPropertyDefinition> GetCustomizingPropertyDefinitions(SpcfAbstractEntityType customizedEntityType)
        {
            return EntityService.GetCustomizingPropertyDefinitions(customizedEntityType);
        }

        /// <summary>
        /// For the given static type, returns all dynamic types that customize that type, or types that extend any concrete
        /// dynamically customized type.
        /// </summary>
        public ISpcfDataList<SpcfDynamicPropertyDefinition> GetCustomizingPropertyDefinitionsClosure(SpcfAbstractEntityType customizedEntityType)
        {
            return EntityService.GetCustomizingPropertyDefinitionsClosure(customizedEntityType);
        }

        /// <summary>
        /// For the given associating type, returns all property definitions (which are specialized by concrete
        /// "Association" instances). A property definition from an association may not belong to
        /// associating type, however, the association itself will hold a type signature for the
        /// associating type.
        /// </summary>
        public ISpcfDataList<SpcfAbstractPropertyDefinition> GetAssociationsFrom(SpcfAbstractEntityType associatingType)
        {
            return EntityService.GetAssociationsFrom(associatingType);
        }

        /// <summary>
        /// For the given associating type, returns all types to which the given type can associate directly (given how has been
        /// described by existing association definitions). Any type returned by this method will not be guaranteed to be
        /// associated with the the given type (via an application owned Association/Link instance).
        /// </summary>
        public ISpcfDataList<SpcfAbstractEntityType> GetTypeAssociationsFrom(SpcfAbstractEntityType associatingType)
        {
            return EntityService.GetTypeAssociationsFrom(associatingType);
        }

        /// <summary>
        /// For the given associated type, returns all property definitions (which are specialized by concrete
        /// "Association" instances). A property definition from an association may not belong to associated type,
        /// however, the association itself will hold a type signature for the associated type.
        /// </summary>
        public ISpcfDataList<SpcfAbstractPropertyDefinition> GetAssociationsTo(SpcfAbstractEntityType associatedType)
        {
            return EntityService.GetAssociationsTo(associatedType);
        }

        /// <summary>
        /// For the given associated type, returns all types to which the given type can be associated directly (given how has
        /// been described by existing association definitions). Any type returned by this method will not be guaranteed to be
        /// associated with the the given type (via an application owned Association/Link instance).
        /// </summary>
        public ISpcfDataList<SpcfAbstractEntityType> GetTypeAssociationsTo(SpcfAbstractEntityType associatedType)
        {
            return EntityService.GetTypeAssociationsTo(associatedType);
        }

        /// <summary>
        /// [Ticket#319503] 
        /// Checks for customization for an existing model and and name for a given metamodel or adds the model as customized
        /// by the dynamic entity type instance.
        /// </summary>
        public bool RequiresDynamicPersistence(SpcfAbstractEntityType persistingType)
        {
            return EntityService.RequiresDynamicPersistence(persistingType);
        }

        #endregion SpcfEntity metadata methods

        #region methods for the manipulation of "Dynamic" persistent entities via query operations

        /// <summary>
        /// <para>
        /// Finds a required instance of a given dynamic entity type that must have its primary key value specified in the
        /// supplied <see cref="SpcfUniqueId">Id</see> instance. With this method, all attribute values for the given "row"
        /// queried are materialized, but not linked entities. The linked entities are "hydrated" by ensuing calls to methods on
        /// the supplied instance. The COUNT of results queried with this method is always ONE (1). If the query does not yield
        /// a result, null is returned.
        /// </para>
        /// <para><b>Limitations</b></para>
        /// <para>
        /// Using this method has limitations associated with semantic for dynamic entity data model restrictions.
        /// The user must restrict entity type retrieval within the realm of a single dynamic entity type. No
        /// association graph closure will return a cross-model, or a cross-entity-type result set.
        /// </para>
        /// </summary>
        public T FindByIdEager<T>(SpcfDynamicEntityType dynamicEntityType, SpcfUniqueId id) where T : SpcfEntity
        {
            T returnEntity = default(T);

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnEntity = EntityService.FindByIdEager<T>(dynamicEntityType, id);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnEntity;
        }

        /// <summary>
        /// <para>
        /// Finds a group of dynamic entity instances that are in the same type closure via the supplied dynamic entity
        /// type, and appropriately populates the return value.
        /// With this method, all attribute values for the given "row(s)" queried are materialized, but not linked entities. The
        /// linked entities are "hydrated" by ensuing calls to methods on the supplied instance. The COUNT of results queried
        /// with this method is ZERO or MORE (0-n). If the query does not yield a result, an empty list is returned.
        /// </para>
        /// <para><b>Limitations</b></para>
        /// <para>
        /// Using this method has limitations associated with semantic for dynamic entity data model restrictions.
        /// The user must restrict entity type retrieval within the realm of a single dynamic entity type. No
        /// association graph closure will return a cross-model, or a cross-entity-type result set.
        /// </para>
        /// </summary>
        public SpcfList<T> FindEager<T>(SpcfDynamicEntityType dynamicEntityType) where T : SpcfEntity
        {
            SpcfList<T> returnCollection = null;

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnCollection = EntityService.FindEager<T>(dynamicEntityType);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnCollection;
        }

        #endregion methods for the manipulation of "Dynamic" persistent entities via query operations

        #region SpcfRepository 3.x methods

        /// <summary>
        /// Protect against security model - dynamic entity type OTM access...
        /// </summary>
        public void Delete(SpcfDynamicEntityType entityType, SpcfUniqueId id)
        {
            // As in Delete(Type, SpcfUniqueId), lookup and delete are separate transactions, and
            // an Id that is not found leaves nothing to delete.
            SpcfEntity soe = FindByIdEager<SpcfEntity>(entityType, id);
            if (soe != null)
            {
                Delete(soe);
            }
        }

        /// <summary>
        /// Convenience method that will create a copy of the provided static entity.  The copy will also have its dynamic property values copied forward.
        /// </summary>
        public T CopyToEntityType<T>(SpcfUniqueId id, SpcfDynamicEntityType dynamicEntityType, string name, string modelName, int version) where T : SpcfEntity
        {
            T returnEntity = default(T);

            ISpcfTransactionManager txnMgr = TransactionManager;
            try
            {
                txnMgr.Begin();
                returnEntity = EntityService.CopyToEntityType<T>(id, dynamicEntityType, name, modelName, version);
                txnMgr.Commit();
            }
            catch (Exception e)
            {
                ThrowPublicException(e, false);
            }
            return returnEntity;
        }

        /// <summary>
        /// Different versions of ORM tools are known to encode the type of ORM proxies independently; 
        /// e.g., OpenJPA uses extended types in its encoding while 
        /// Hibernate uses its predecessor interceptor tags.  
        /// This method is provided to have some portability between ORM tools from an SPCF point of view.
        /// </summary>
        /// <param name="obj">Possible proxy object for which the actual type is desired.</param>
        /// <returns>Type of the given object.</returns>
        public Type GetActualType(Object obj)
        {
            return EntityService.GetActualType(obj);
        }

        /// <summary>
        /// Returns the actually object contained within a proxy; if the object is not a proxy, 
        /// this method just return the given object as is.
        /// </summary>
        /// <param name="obj">Object, likely a proxy object, that holds the actual object</param>
        /// <returns>Actual object holed by the proxy object.</returns>
        public Object GetActualObject(Object obj)
        {
            return EntityService.GetActualObject(obj);
        }

        /// <summary>
        /// Answers whether or not a proxy has been initialized.
        /// </summary>
        /// <param name="obj">Possible proxy object for which initialization result is desired.</param>
        /// <returns>True if the given object is initialized or not a proxy; false otherwise.</returns>
        public bool IsInitialized(Object obj)
        {
            return EntityService.IsInitialized(obj);
        }

        /// <summary>
        /// Determines if the given instance of <see cref="SpcfException"/> instance was created due to lazy property  
        /// exception detected by the underlying persistence subsystem.
        /// </summary>
        public bool IsLazyInitializationException(Exception e)
        {
            return EntityService.IsLazyInitializationException(e);
        }

        #endregion SpcfRepository 3.x methods

        /// <summary>
        /// Rolls back the persistence transaction for all transactions types (locally, and within a container).
        /// Allows for entity oriented exceptions (not wrapped in database oriented exceptions) to be thrown.
        /// Rethrows the exception back to the caller - typically the client.
        /// </summary>
        /// <param name="exceptionToHandle">Exception to handle.</param>
        /// <param name="useDelegatedLogicException">Use delegated logic exception.</param>
        private void ThrowPublicException(Exception exceptionToHandle, bool useDelegatedLogicException)
        {
            // This method never returns normally; every path ends in a throw.
            Exception c = exceptionToHandle;

            // rollback the transaction no matter what...
            ISpcfTransactionManager txnMgr = TransactionManager;
            // Rollback runs before the exception is classified, so every failure routed here
            // follows a rollback of the current transaction.
            txnMgr.Rollback();

            // if transaction exception, unwrap the exception to get the root exception
            // this is because many products catch all runtime exceptions are report them with this bogus wrapper exception
            if (c is SpcfTransactionException)
            {
                // Only one level of SpcfTransactionException is unwrapped. A wrapper with no inner
                // exception is kept as it is.
                Exception ie = c.InnerException;
                if (ie != null)
                {
                    c = ie;
                }
            }

            // explicit check for model constraint exception
            if (c is SpcfModelConstraintException
                || c is SpcfArgumentNullException
                || c is SpcfInvalidOperationException
                || c is SpcfPartialLoadException
                || c is SpcfAuthorizationFailedException
                || c is SpcfIllegalStateException
                || c is SpcfStaleStateException
                || c is SpcfDatabaseException
                || c is SpcfValidationException
                || c is SpcfInitializationFailureException
                || c is SpcfTypeMismatchException
                || c is SpcfClassCastException
                || c is SpcfDynamicEntityDataException
                || c is SpcfIllegalArgumentException
                || c is SpcfArgumentOutOfRangeException
                || c is SpcfDelegatedLogicException)
            {
                // Every listed type has to derive from SpcfApplicationException, otherwise this
                // cast throws InvalidCastException in place of the original exception. Throwing
                // the existing object with throw resets its stack trace to this point.
                SpcfApplicationException spcfExceptionToHandle = (SpcfApplicationException)c;

                throw spcfExceptionToHandle;
            }

            // other runtime exception handling
            if (useDelegatedLogicException)
            {
                // Modification operations pass true: any unlisted exception is logged and wrapped,
                // with the unwrapped exception as the inner one. Query operations pass false and
                // fall through to SpcfIllegalStateException, which wraps the original
                // exceptionToHandle instead.
                string msg = "Problem encountered executing Repository operation: "
                    + SpcfExceptionTextFormatter.CreateInstance().FormatException(c);
                Logger.Error(msg);
                throw new SpcfDelegatedLogicException(msg, c);
            }

            // handle everything else...
            throw new SpcfIllegalStateException("Unexpected Repository exception: ", exceptionToHandle, 0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
        }

        /// <summary>
        /// For a given element c, if this element is an extension this method 
        /// will return its extended element.  Otherwise, the same element (c) is returned.
        /// </summary>
        /// <param name="pCandidateExtension">Potential extension (non-dynamic).</param>
        /// <returns>Extended element of the extension.</returns>
        private SpcfEntity GetExtendedEntity(SpcfEntity pCandidateExtension)
        {
            SpcfEntity returnExtension = pCandidateExtension;

            // An entity that is not an extension is returned unchanged.
            if (pCandidateExtension.EntityInfo.Definition.IsExtension())
            {
                returnExtension = pCandidateExtension.EntityInfo.ExtendedEntity;
            }
            return returnExtension;
        }

        /// <summary>
        /// <para>
        /// Answers the root parent of an entity found at the end of composition hierarchy.
        /// </para>
        /// <para>
        /// For a given element pCandidateChild, this method will navigate upward to the composition parent until
        /// the root of the composition hierarchy for this element is found.  If the pCandidateChild is not part
        /// of a composition hierarchy (that is, it is the root), then pCandidateChild is returned.
        /// </para>
        /// </summary>
        /// <param name="candidateChild">Candidate child for which to locate root composition parent.</param>
        /// <returns>Root composition parent (which may be the candidate child given if it has no parent).</returns>
        private SpcfEntity GetRootCompositionParent(SpcfEntity candidateChild)
        {
            bool foundRoot = false;
            SpcfEntity rootCompositionParent = null;

            SpcfEntity iteratorEntity = candidateChild;
            // Walks up one parent at a time until an entity has none. Example: for grandchild G
            // whose parent is C, whose parent is R, the loop visits G, C and R and returns R. An
            // entity with no parent is returned as itself. The walk ends only if the parent chain
            // has no cycle.
            while (!foundRoot)
            {
                rootCompositionParent = GetImmediateParent(iteratorEntity);
                if (rootCompositionParent == null)
                {
                    foundRoot = true;
                    rootCompositionParent = iteratorEntity;
                    continue;
                }

                // Go up to the parent.
                iteratorEntity = rootCompositionParent;
            }
            if (rootCompositionParent == null)
            {
                rootCompositionParent = candidateChild;
            }
            return rootCompositionParent;
        }

        /// <summary>
        /// <para>
        /// Answers the immediate parent of an entity that is a child in a composition relationship.
        /// </para> 
        /// <para>
        /// This method tries to find an immediate parent of an entity represented the given candidate child.
        /// This method is designed to work with the class heirarchy, and not with dynamic entities.  There
        /// is currently no way to determine via the metamodel what compisition parent relationsip is should
        /// leverage - to be explored.
        /// </para>
        /// </summary>
        /// <param name="candidateChild">Candidate child for which to locate immediate composition parent.</param>
        /// <returns>Immediate composition parent (which may be null if no parent found).</returns>
        private SpcfEntity GetImmediateParent(SpcfEntity candidateChild)
        {
            bool isDynamic = candidateChild.EntityInfo.IsFreestandingDynamicEntity();
            SpcfAbstractPropertyDefinition compositionPropDef = null;
            // Freestanding dynamic entities take the composition property from their instance
            // definition; all others take it from their type definition.
            if(isDynamic)
            {
                compositionPropDef = candidateChild.EntityInfo.InstanceDefinition.CompositionParentPropertyDefinition;
            } else{
                    compositionPropDef = candidateChild.EntityInfo.Definition.CompositionParentPropertyDefinition;
            }
            SpcfEntity compositionParent = null;

            // Get the immediate parent from the candidate child.
            if (compositionPropDef != null)
            {
                compositionParent = (SpcfEntity)SpcfSystem.CastToObject(candidateChild.GetProperty(compositionPropDef));
                // A declared composition property with no value is an error, so SaveOne and
                // DeleteOne fail rather than treat the entity as a root.
                if (compositionParent == null)
                {

                    throw new SpcfInvalidOperationException("'Entity [" + candidateChild.EntityInfo.Definition.TypeName()
                        + " Id=[" + candidateChild.Id + "] composition child does not have parent data - Unable to perform Repository operation");
                }

                if (Logger.IsDebugEnabled())
                {
                    Logger.Debug("Obtained Composition Parent Entity [" + compositionParent.EntityInfo.Definition.TypeName()
                        + "] Id=[" + compositionParent.Id + "] Version=[" + compositionParent.Version + "]");
                }
            }
            // Null means the definition declares no composition parent property.
            return compositionParent;
        }

        /// <summary>
        /// For a given composition parent entity, this method looks for a matching element 
        /// that has the same ID as the given child.
        /// </summary>
        /// <param name="compositionParent">Composition parent entity.</param>
        /// <param name="inChild">Child node to find in parent.</param>
        /// <returns>Child retrieved via compsition parent.</returns>
        private SpcfEntity GetCompositionChildById(SpcfEntity compositionParent, SpcfEntity inChild)
        {
            // Searches every entity of the child's actual type that is reachable from the saved
            // parent. It returns the first one with an equal Id, or null if none matches.
            SpcfArrayList<SpcfEntity> allAvailableChildren = SpcfObjectGraphMatcher.GetAllEntitiesByClass(
                compositionParent, GetActualType(inChild));
            foreach (SpcfEntity possibleMatch in allAvailableChildren)
            {
                if (Logger.IsDebugEnabled())
                {
                    Logger.Debug("getCompositionChildById() - Looking at Entity [" + possibleMatch.EntityInfo.Definition.TypeName()
                        + "] Id=[" + possibleMatch.Id + "] candidate for existing Id");
                }

                if (possibleMatch.Id.Equals(inChild.Id))
                {
                    if (Logger.IsDebugEnabled())
                    {
                        Logger.Debug("getCompositionChildById() - MATCHED Entity [" + possibleMatch.EntityInfo.Definition.TypeName()
                            + "] Id=[" + possibleMatch.Id + "] ");
                    }

                    return possibleMatch;
                }
            }
            // not found...
            return null;
        }

        /// <summary>
        /// Handles CASCADE.ALL cases...
        /// </summary>
        /// <param name="entityToSaveGraphResolver">Entity graph resolver.</param>
        /// <param name="entityToReturn">Entity that will be returned by repository after persistence.</param>
        private void ProcessObjectGraphForSave(SpcfObjectGraphResolver entityToSaveGraphResolver, SpcfEntity entityToReturn)
        {
            // examine relevant entities in closure to save
            // entities that had claimed updated still must be visited to ensure that updates to "unchanged" relationships
            // are saved (cascaded peer to peer)...

            SpcfCollection<string> updatedEntities = entityToSaveGraphResolver.GetResolvedUpdated(SaveOperation);
            // The resolver's sets hold Ids as strings, so each visited entity's Id is compared
            // through ToString.
            SpcfCollection<string> newEntities = entityToSaveGraphResolver.GetResolvedNew(SaveOperation);

            SpcfUniqueId rootId = entityToReturn.Id;
            // NOTE// Cascades never flow to the parents, but rather always flow down to the children! (therefore any child of
            // the composition parent will be taken care of in a cascade in as well!!!)
            SpcfObjectGraphMatcher graphMatcher = new SpcfObjectGraphMatcher(entityToReturn);
            // The walk covers the graph of the entity returned by the save, not the one passed in.
            // Entities are matched by Id against the sets the resolver computed from the input
            // graph.
            foreach (SpcfEntity c in graphMatcher.VisitedEntities)
            {

                string id = c.Id.ToString();

                // ignore root object because it has already been processed by the client
                if (!c.Id.Equals(rootId))
                {
                    // New is tested before updated, so an Id found in both sets is created, not
                    // updated.
                    if (newEntities.Contains(id))
                    {
                        if (Logger.IsDebugEnabled())
                        {
                            Logger.Debug("processObjectGraphForSave() - Passing NEW Entity [" + c.EntityInfo.Definition.TypeName()
                                + "] Id=[" + id + "] Version=[" + c.Version + "] for saveOne(noGraphProcessing)");
                        }
                        // Passing false for processGraph keeps each nested save from walking the
                        // graph again, so this single loop covers the whole closure once.
                        SaveOne(c, true, false);
                    }
                    else if (updatedEntities.Contains(id))
                    {
                        if (Logger.IsDebugEnabled())
                        {
                            Logger.Debug("processObjectGraphForSave() - Passing UPDATED Entity [" + c.EntityInfo.Definition.TypeName()
                                + "] Id=[" + id + "] Version=[" + c.Version + "] for saveOne(noGraphProcessing)");
                        }
                        SaveOne(c, false, false);
                    }
                    else
                    {
                        // Entities that are neither new nor updated are not saved at all.
                        if (Logger.IsDebugEnabled())
                        {
                            Logger.Debug("processObjectGraphForSave() - Excluding UNCHANGED Entity [" + c.EntityInfo.Definition.TypeName()
                                + "] Id=[" + id + "] Version=[" + c.Version + "] for saveOne(noGraphProcessing)");
                        }
                    }
                }
                else
                {
                    if (Logger.IsDebugEnabled())
                    {
                        Logger.Debug("processObjectGraphForSave() - Excluding Root Entity [" + c.EntityInfo.Definition.TypeName()
                            + "] Id=[" + id + "] Version=[" + c.Version + "] for saveOne(noGraphProcessing)");
                    }
                }
            }
        }

        /// <summary>
        /// Simple state reporter for debugging purposes.
        /// </summary>
        /// <param name="entity">Entity to evaluate.</param>
        /// <returns>State of the given entity.</returns>
        private string ReportEntityState(SpcfEntity entity)
        {
            // The flags combine. New and dirty gives "NEW AND UPDATED"; dirty and dirty in scope
            // gives "UPDATED AND UPDATED IN SCOPE"; only dirty in scope gives "UPDATED IN SCOPE".
            // The result is used only in debug messages.
            String state = "UNCHANGED";
            if (entity.EntityInfo.IsNew())
            {
                state = "NEW";
            }
            if (entity.EntityInfo.IsDirty())
            {
                if (state.Equals("UNCHANGED"))
                {
                    state = "UPDATED";
                }
                else
                {
                    state += " AND UPDATED";
                }
            }
            if (entity.EntityInfo.IsDirtyInScope())
            {
                if (state.Equals("UNCHANGED"))
                {
                    state = "UPDATED IN SCOPE";
                }
                else
                {
                    state += " AND UPDATED IN SCOPE";
                }
            }

            return state;
        }

        #endregion public instance methods

        #region Properties

        /// <summary>
        /// Accessor for the CRUD delegate specified by a caller if the generic Repository implementation is used. This
        /// instance will be thread-safe so long as the client does not modify part of its state during the processing of
        /// a method.
        /// </summary>
        public static ISpcfCrudDelegate CrudDelegate
        {
            get
            {
                // This throws rather than return null. Code in this class reads it only on paths
                // where IsCrudDelegateSet has returned true.
                if (sCrudDelegate == null)
                {
                    throw new SpcfNotInitializedException("CRUD Delegate", 0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
                }
                return sCrudDelegate;
            }
        }

        /// <summary>
        /// Accessor method of the transaction manager held as a shared singleton instance.
        /// </summary>
        static private ISpcfTransactionManager TransactionManager
        {
            get
            {
                // Fetched from the component factory by name on every access. Each operation reads
                // it once, and ThrowPublicException reads it again for the rollback, so the
                // factory must return the same shared instance both times.
                return SpcfComponentFactory.Instance.GetComponent<ISpcfTransactionManager>("TransactionManager");
            }
        }

        ///<summary>
        /// Accessor method of the persistence subsystem entity service held as a shared singleton instance.
        ///</summary>
        static private ISpcfEntityService EntityService
        {
            get
            {
                // Also looked up by name on every access; Save for dynamic entity types keeps it
                // in a local for the duration of the call.
                return SpcfComponentFactory.Instance.GetComponent<ISpcfEntityService>("EntityService");
            }
        }

        /// <summary>
        /// Answers all static entity types that are present in the underlying persistence subsystem.
        /// </summary>
        public SpcfList<SpcfEntityType> StaticEntityTypesFromPersistence
        {
            get
            {
                SpcfList<SpcfEntityType> returnEntity = null;

                ISpcfTransactionManager txnMgr = TransactionManager;
                try
                {
                    txnMgr.Begin();
                    // The entity service must also implement ISpcfMetadataRetrieval. If it does
                    // not, the cast fails inside the try and surfaces through ThrowPublicException
                    // as SpcfIllegalStateException.
                    returnEntity = ((ISpcfMetadataRetrieval)EntityService).StaticEntityTypesFromPersistence;
                    txnMgr.Commit();
                }
                catch (Exception e)
                {
                    ThrowPublicException(e, false);
                }
                return returnEntity;
            }
        }

        /// <summary>
        /// Reads in all dynamic entity types contained in the persistence subsystem.
        /// </summary>
        public SpcfList<SpcfDynamicEntityType> DynamicEntityTypesFromPersistence
        {
            get
            {
                SpcfList<SpcfDynamicEntityType> returnEntity = null;

                ISpcfTransactionManager txnMgr = TransactionManager;
                try
                {
                    txnMgr.Begin();
                    returnEntity = ((ISpcfMetadataRetrieval)EntityService).DynamicEntityTypesFromPersistence;
                    txnMgr.Commit();
                }
                catch (Exception e)
                {
                    ThrowPublicException(e, false);
                }
                return returnEntity;
            }
        }

        #endregion Properties

        #region Nested Operation class

        /// <summary>
        /// Operation enumerator constants.
        /// </summary>
        public class Operation
        {
            public const int Save = 1;
            public const int Delete = 2;
            public const int OperationMax = 3;
            private int mValue;

            /// <summary>
            /// Constructor for <see cref="Operation"/>.
            /// </summary>
            /// <param name="operation">Operation ordinal.</param>
            /// <exception cref="SpcfArgumentOutOfRangeException">if operation is out of enumerator bounds.</exception>
            public Operation(int operation)
            {
                // Valid ordinals are 1 and 2. OperationMax is an exclusive bound, so 0, 3 and
                // negative values throw.
                if (operation > 0 && operation < OperationMax)
                {
                    mValue = operation;
                }
                else
                {
                    throw new SpcfArgumentOutOfRangeException("operation",
                       "\"\"", 0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
                }
            }

            /// <summary>
            /// Returns ordinal mValue.
            /// </summary>
            /// <returns>Ordinal mValue.</returns>
            public virtual int Value()
            {
                return mValue;
            }

            /// <summary>
            /// Text name of the operation.
            /// </summary>
            /// <returns>The text name of this ordinal/enum.</returns>
            public override String ToString()
            {
                string reportValue = null;
                // The constructor limits mValue to Save or Delete, so one branch always matches.
                if (mValue == Save)
                {
                    reportValue = "Save";
                }
                else if (mValue == Delete)
                {
                    reportValue = "Delete";
                }

                return reportValue;
            }
        }

        #endregion Nested Operation class

        #region Nested EntityType class
        /// <summary>
        /// Entity type enumerator constants.
        /// </summary>
        public class EntityType
        {
            public const int Static = 1;
            public const int Dynamic = 2;
            public const int FreestandingDynamic = 3;
            public const int EntityTypeMax = 4;
            private int mValue;

            /// <summary>
            /// Constructor for <see cref="EntityType"/>.
            /// </summary>
            /// <param name="entityType">Entity type ordinal.</param>
            /// <exception cref="SpcfArgumentOutOfRangeException">if entity type is out of enumerator bounds.</exception>
            public EntityType(int entityType)
            {
                // Valid ordinals are 1 to 3. EntityTypeMax, which is 4, is an exclusive bound.
                if (entityType > 0 && entityType < EntityTypeMax)
                {
                    mValue = entityType;
                }
                else
                {
                    throw new SpcfArgumentOutOfRangeException("entityType",
                       "\"\"", 0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
                }
            }

            /// <summary>
            /// Returns ordinal mValue.
            /// </summary>
            /// <returns>Ordinal mValue.</returns>
            public virtual int Value()
            {
                return mValue;
            }

            /// <summary>
            /// Text name of the operation.
            /// </summary>
            /// <returns>The text name of this ordinal/enum.</returns>
            public override String ToString()
            {
                string reportValue = null;
                // The constructor limits mValue to the three known ordinals, so one branch always
                // matches.
                if (mValue == Static)
                {
                    reportValue = "StaticEntity";
                }
                else if (mValue == Dynamic)
                {
                    reportValue = "DynamicEntity";
                }
                else if (mValue == FreestandingDynamic)
                {
                    reportValue = "FreestandingDynamicEntity";
                }

                return reportValue;
            }
        }
        #endregion Nested EntityType class
    }
}
