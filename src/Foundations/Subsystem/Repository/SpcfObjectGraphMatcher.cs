using System;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository {

    using Intuit.Jalrato.Foundations.Component.Factory;
    using Intuit.Jalrato.Foundations.Portability;
    using Intuit.Jalrato.Foundations.Portability.Collections;
    using Intuit.Jalrato.Foundations.Primary.Logging;
    using Intuit.Jalrato.Foundations.Portability.Reflect;
    using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
    using Intuit.Jalrato.Foundations.Subsystem.DataAccess.EntityServices;

    /// <summary> 
    /// Object-Graph Traversal implementation of the Repository pattern.
    /// <para>
    /// Provides helper methods that provide the ability to traverse a graph of objects 'owned-by' an Entity.
    /// An instance of this class is able to :
    /// - Get the set of new Entities that must be persisted (new or modified) to support the save of a BusinessEntity being processed.
    /// - Get the set of objects corresponding to a requested Entity Class that appear in the processed owned-by graph below an Entity.
    /// - Get the set of temp ids that have been processed/encountered in preparation for the save operation.
    /// - Get the set of unique ids that have been processed/encountered in preparation for the save operation.
    /// - Get an Entity instance in the processed owned-by graph given a unique id.
    /// </para>
    /// </summary>
    /// <remarks>
    /// This implementation uses the way a Composition relationship is setup at design-time to derive the graph of owned-by
    /// objects within an owning object.
    /// <para>
    /// <b>Component:</b> Intuit.Jalrato.Foundations.Subsystem.Repository
    /// </para>
    /// <para>
    /// <b>Component domain:</b> Subsystem Infrastructure
    /// </para>
    /// <para>
    /// <b>Component Version:</b> ComponentVersion.JavaImmutableType= 3.1.2.2.
    /// </para>
    /// <para>
    /// <b>Classes and Interfaces:</b> SpcfObjectGraphMatcher
    /// </para>
    /// </remarks>
    /// <since>    CORE 1.4 </since>
	public class SpcfObjectGraphMatcher : ISpcfEntityVisitor {

        /// <summary>
        /// Logger for debugging and error reporting.
        /// </summary>
		private static readonly SpcfLogger sLogger = SpcfLogManager.GetLogger(typeof(SpcfObjectGraphMatcher));

        /// <summary>
        /// Flag for whether debugging is enabled (at the time this class is instantiated).
        /// </summary>
		private bool mIsDebugEnabled;
        
        /// <summary>
        /// Top of the hierarchy of objects being processed.
        /// </summary>
		private SpcfEntity mEntityToVisit;

        /// <summary>
        /// Flag to handle lazy processing.
        /// </summary>
		private bool mIsGraphVisited;

        /// <summary>
        /// Hash of the entities in the graph being processed - keyed on temp id.
        /// <para>
        /// This map (as part of the SMO) is harvested by the repository to get to all new objects
        ///  it needs to persist based on the relationship that a '<see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfCompositeRelationship" />' has with the owning object.
        /// </para>
        /// </summary>
		private SpcfHashMap<String, SpcfEntity> mEntityTempIdsVisited = SpcfHashMap<Object, Object>.CreateInstance<String, SpcfEntity>();

        /// <summary>
        /// Filtered set of <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> objects that are in the hierarchy of entities being processed and are conidered 'new'.
        /// <para>
        /// This collection (as part of the SMO) is harvested by the repository to get to all new objects
        ///  it needs to persist based on the relationship that a '<see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfCompositeRelationship#CompositionParent" />' has with the owning object.
        /// </para>
        /// </summary>
		private SpcfArrayList<SpcfEntity> mNewEntities = SpcfArrayList<Object>.CreateInstance<SpcfEntity>();

        /// <summary>
        /// Hash of the <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> objects in the graph being processed - keyed on their id.
        /// </summary>
		private SpcfHashMap<String, SpcfEntity> mEntityIdsVisited = SpcfHashMap<Object, Object>.CreateInstance<String, SpcfEntity>();

        /// <summary>
        /// Hashmap that stores all <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> objects in the graph being processed - keyed by the type of their class.
        /// <para>
        /// This collection (as part of the SMO) is harvested by the repository to get to all objects
        /// matching a specified class, in the graph, as defined by the owned-by relationship between object.
        /// </para>
        /// </summary>
		private SpcfHashMap<Type, SpcfArrayList<SpcfEntity>> mEntitiesByClass;

        /// <summary> 
        /// Constructor.
        /// </summary>
        /// <param name="entity"> Entity object to match. </param>
        /// <exception cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfCoreArgumentException">
        /// <ul>
        /// <li> if 'entity' is <c>null</c>. </li>
        /// </ul>
        /// </exception>
		public SpcfObjectGraphMatcher(SpcfEntity entity){
			// Validate arguments.
			SpcfParamValidator.CheckIsNotNull( entity, "entity", 0, 0, SpcfArchitectureModuleEnum.DataAccess.Id);
			
			// The constructor stores the root only. Nothing is traversed until the first getter
			// call walks the graph.
			mEntityToVisit			= entity;
			mEntityTempIdsVisited 	= SpcfHashMap<Object, Object>.CreateInstance<String, SpcfEntity>();
			mEntityIdsVisited 		= SpcfHashMap<Object, Object>.CreateInstance<String, SpcfEntity>();
			// Each instance gets fresh collections. mEntitiesByClass has no field initializer, so
			// this is the only place it is created.
			mEntitiesByClass		= SpcfHashMap<Object, Object>.CreateInstance<Type, SpcfArrayList<SpcfEntity>>();
			mIsGraphVisited			= false;
			// The logger level is captured once. Changing it later does not affect debug output
			// from this instance.
			mIsDebugEnabled			= sLogger.IsDebugEnabled();
		}
		
        /// <summary> 
        /// <para> 
        /// Visitor callback method invoked for each <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> in the graph as it is visited from the root entity.
        /// </para> 
        /// <para> 
        /// Called when we descend into an <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> from a foreign key, or when we descend into a parent
        /// Entity from a child entity for the bidirectional <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfCompositeRelationship" />.
        /// </para> 
        /// </summary>
        /// <param name="entity"> The entity being visited. </param>
        /// <param name="depth"> Control parameter for indenting debugging log-messages. </param>
		public virtual void VisitEntity( SpcfEntity entity, int depth ){
			SpcfAbstractPropertyDefinition	compositionParentPropertyDefinition = entity.EntityInfo.Definition.CompositionParentPropertyDefinition;
			// The id map holds only entities that are not composition children, not extensions,
			// and already have an id. Lookups by id and VisitedEntities never return the other
			// kinds.
			if( (compositionParentPropertyDefinition == null) && (! entity.EntityInfo.Definition.IsExtension()) && entity.Id != null ){
				// The key is Id.ToString(), so GetVisitedEntityById must be given that same string
				// form.
				mEntityIdsVisited.Add( entity.Id.ToString(), entity );
			}
			
			// Extensions are left out of every collection: they are never counted as new, never
			// keyed by temp id and never bucketed by class.
			if ( !entity.EntityInfo.Definition.IsExtension() ){
				// Newness is read at visit time. An entity saved after the first traversal still
				// appears in NewEntities.
				if ( entity.EntityInfo.IsNew() ){
					mNewEntities.Add( entity );
				}

				mEntityTempIdsVisited.Add( entity.TempId, entity );

				// The bucket key is the actual type from the entity service, and lookups use exact
				// type equality. A request for a base type does not return entities of its
				// subclasses.
				SpcfArrayList<SpcfEntity> entityList = mEntitiesByClass.GetItem( GetActualType(entity) );
				// The first entity of a type creates its list. Later entities of that type are
				// appended in visit order.
				if ( entityList == null ){
					entityList = SpcfArrayList<Object>.CreateInstance<SpcfEntity>();
					mEntitiesByClass.Add( GetActualType(entity), entityList );
				}
				entityList.Add( entity );
				
				if ( mIsDebugEnabled ){
					if ( compositionParentPropertyDefinition != null ){
						mEntitiesByClass.Add( GetActualType(entity), entityList );
						Debug( depth, "Visiting Composition Child Entity [" + entity.EntityInfo.Definition.TypeName() + " Id=["+ entity.Id +"]");
					}
				}
			}
		}
		
        /// <summary> 
        /// <para>
        /// Visitor callback method invoked for each encounter of data within an entity.
        /// </para>
        /// <para>
        /// This will invoked whenever the entity data value of a property matches a <see cref="Intuit.Jalrato.Foundations.Portability.Collections.SpcfCollection" />/<see cref="System.Array"/>, <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntityBeanObject" /> or
        /// <see cref="Intuit.Jalrato.Foundations.Component.Item.SpcfDataObject" /> or <see cref="System.Collections.ArrayList"/>.
        /// </para>
        /// </summary>
        /// <param name="dataObject"> The entity data value of the property being visited. </param>
        /// <param name="depth"> Control parameter for indenting debugging log-messages. </param>
		public virtual void VisitDataObject( Object dataObject, int depth ){
			// This is logging only; data objects are not recorded in any collection.
			if ( mIsDebugEnabled ){
				Debug( depth, "Visit Data Object: '" + (dataObject == null ? "<null>" : SpcfClass.CreateInstance(dataObject).FullName) + "'.");
			}
		}
		
        /// <summary> 
        /// Visitor callback method invoked for each <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> in the graph as it visits properties on the entity from the root entity.
        /// This is called whenever a composite property is marked for loading <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity#markPropertyForLoad" />.
        /// </summary>
        /// <param name="owningEntity"> The entity on which the property being visited is defined. </param>
        /// <param name="propertyDefinition"> The definition of the property being visited. </param>
        /// <param name="propertyValue"> The value of the property being visited. </param>
		public virtual void ValidateProperty( SpcfEntity owningEntity, SpcfAbstractPropertyDefinition propertyDefinition, Object propertyValue ){
			if ( mIsDebugEnabled ){
				Debug( 4, "Validate Property: [" + (propertyDefinition == null ? "<null>" : propertyDefinition.Name) + "] is "+ (propertyValue == null ? "<null>" : "populated")+ " owned by Entity [" + owningEntity.EntityInfo.Definition.TypeName() + "]");
			}
		}
		
        /// <summary> 
        /// Visitor callback method invoked for each <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> in the graph as it visits properties on the entity from the root entity.
        /// This is called whenever a composite property is marked for loading <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity#markPropertyForLoad" />.
        /// </summary>
        /// <param name="owningEntity"> The entity on which the property being visited is defined. </param>
        /// <param name="abstractPropertyDefinition"> The definition of the property being visited. </param>
        /// <param name="propertyValue"> The value of the property being visited. </param>
        /// <param name="depth"> Control parameter for indenting debugging log-messages. </param>
		public virtual void VisitProperty( SpcfEntity owningEntity, SpcfAbstractPropertyDefinition abstractPropertyDefinition, Object propertyValue, int depth ){
			if ( mIsDebugEnabled ){
				Debug( depth, "Visit Property: owning Entity: '" + owningEntity.EntityInfo.Definition.TypeName() + "', Property: '" + abstractPropertyDefinition.Name + "', Property Value: '" + (propertyValue == null ? "<null>" : propertyValue.ToString()) + "'.");
			}
		}
		
        /// <summary> 
        /// Gets the set of entities <see cref="Intuit.Jalrato.Foundations.Portability.Collections.SpcfCollection" />, of the
        /// class of the entity that matches the 'classToMatch' parameter.
        /// If the set of matching entities is # <c>null</c>, the list will contain one or more subclasses of <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" />.
        /// Returns <c>null</c> if the entity is not matched.
        /// </summary>
        /// <param name="classToMatch"> <see cref="System.Type" /> of the entity to match. </param>
        /// <returns> Set of matching entities.  Can be <c>null</c>.  </returns>
		public virtual SpcfArrayList<SpcfEntity> GetEntitiesByClass(Type classToMatch){
			// All getters share one lazy pass: the first call visits the whole graph and the flag
			// is set afterwards. Later calls reuse the collections, so changes made to the graph
			// after the first access are not seen; a new matcher is needed to re-read it.
			if ( !mIsGraphVisited ){
				mEntityToVisit.Visit( this, true);
				mIsGraphVisited = true;
			}
			SpcfArrayList<SpcfEntity> entityList = mEntitiesByClass.GetItem( classToMatch );
			if ( mIsDebugEnabled ){
				if ( entityList != null ){
					foreach( SpcfEntity entity in entityList ){
						sLogger.Debug("MATCHED : '" + entity.EntityInfo.Definition.TypeName() + " TempId=[" +entity.TempId + "]Id=["+entity.Id+"]");
					}
				}
				else{
					sLogger.Debug("NO MATCHES : Of Class[" + SpcfClass.GetFullName(classToMatch) + "]");
				}
			}
			// The list stored in the map is returned directly, so a caller that modifies it
			// changes what later calls return. The result is null when no entity of exactly that
			// type was visited.
			return entityList;
		}
		
        /// <summary> 
        /// Gets the <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> object that matches the 'id' param passed in, in the Entity graph of objects, if exists.
        /// Looks for the <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> object with the specified id, among objects processed in preparation for the repository, for persist operation.
        /// Returns <c>null</c> if the entity is not matched.
        /// </summary>
        /// <param name="id"> An id of the entity to return. </param>
        /// <returns> An entity matching the specified ID.  Can be <c>null</c>. </returns>
		public virtual SpcfEntity GetVisitedEntityById(String id){
			if ( !mIsGraphVisited ){
				mEntityToVisit.Visit( this, true);
				mIsGraphVisited = true;
			}
			if ( mIsDebugEnabled ){
				Debug( 0, "getVisitedEntityById(" + id + ") : For Entity [" + mEntityToVisit.EntityInfo.Definition.TypeName() + "] Id=["+ mEntityToVisit.Id + "]");
				// Dumps every id key encountered before reporting whether the requested one is
				// present.
				ISpcfIterator<SpcfPair<String, SpcfEntity>> mapIterator = mEntityIdsVisited.Iterator;
				while( mapIterator.HasNext() ){
					SpcfPair<String, SpcfEntity> pair = mapIterator.Next();
					Debug( 4, "ENCOUNTERED IDs: '" + pair.ValueItem.EntityInfo.Definition.TypeName() + " Id Key=[" +pair.KeyItem + "]");
				}
				if ( mEntityIdsVisited.ContainsKey(id) ){
					Debug( 4, "RETURNING ID matching requested : [" + mEntityIdsVisited.GetItem(id).EntityInfo.Definition.TypeName() + "] ID=[" + id + "]");
				}
				else{
					Debug( 4, "UNABLE TO FIND Entity of ID: [" + id + "]");
				}
			}
			// Returns null when there is no match. This includes composition children and
			// extensions, which are never keyed in this map.
			return mEntityIdsVisited.GetItem( id );
		}
		
        /// <summary> 
        /// Gets the set of entities that matches the 'entityClassToRetrieve' parameter, from the <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> object.
        /// Returns <c>null</c> if no entities are matched.
        /// </summary>
        /// <param name="sourceSavedEntity"> The reference Entity to be matched. </param>
        /// <param name="entityClassToRetrieve"> Entity class to match. </param>
        /// <returns> Entity collection of all the entities that match the specified class.  Can be <c>null</c>.  </returns>
		public static SpcfArrayList<SpcfEntity> GetAllEntitiesByClass( SpcfEntity sourceSavedEntity, Type entityClassToRetrieve ){
			// This method is static and has no cached flag, so the logger itself decides whether
			// the message is written.
			sLogger.Debug("Static getAllEntitiesByClass() : Retrieveing Entity of Class["+ SpcfClass.GetFullName(entityClassToRetrieve) + "] from Entity Type ["+ sourceSavedEntity.EntityInfo.Definition.TypeName() + "] of Class [" + SpcfClass.GetFullName(sourceSavedEntity.GetType()) +"] TempId=[" + sourceSavedEntity.TempId+"]");
			SpcfArrayList<SpcfEntity> entityList = SpcfArrayList<Object>.CreateInstance<SpcfEntity>();

			// Shortcut: when the root itself has the requested type, only the root is returned and
			// no traversal happens. Descendants of the same type are therefore not included.
			if(GetActualType(sourceSavedEntity).Equals(entityClassToRetrieve)){
				sLogger.Debug("    MATCHED : " + sourceSavedEntity.EntityInfo.Definition.TypeName() + " TempId=[" +sourceSavedEntity.TempId + "]Id=["+sourceSavedEntity.Id+"]");
				entityList.Add(sourceSavedEntity);
				return entityList;
			}
			SpcfObjectGraphMatcher graphMatcher = new SpcfObjectGraphMatcher(sourceSavedEntity);
			// Unlike the shortcut, which always returns a one-element list, this path returns null
			// when nothing in the graph matches.
			entityList = graphMatcher.GetEntitiesByClass(entityClassToRetrieve);
			return entityList;
		}

        /// <summary> 
        /// Debugging helper method.
        /// </summary>
        /// <param name="indent"> Debug indent factor. </param>
        /// <param name="message"> Message to output to log at <see cref="Intuit.Jalrato.Foundations.Primary.Logging.SpcfLogger#INFO" /> level. </param>
        private void Debug( int indent, String message ){
			// The indent is counted in two-space units. Example: indent 4 gives eight spaces, then
			// one space, then the message. Output goes to Info level, so callers gate it on
			// mIsDebugEnabled.
			if ( indent > 0 ){
				String indentBlock = "  ";
				SpcfStringBuilder indentString = SpcfStringBuilder.CreateInstance();
				for( int i = 0; i < indent ; i++ ){	
					indentString.Append( indentBlock );
				}
				sLogger.Info( indentString + " " + message);
			}
			else{
				sLogger.Info(" " + message);
			}
		}

        /// <summary> 
        /// Gets the actual class for the { <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> | <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> } object.
        /// </summary>
        /// <param name="obj"> Entity to get the type from. </param>
        /// <returns> <see cref="System.Type" /> of the entity passed in. </returns>
        private static Type GetActualType(Object obj) {
            // The service is fetched from the component factory on every call through the
            // EntityService property.
            return EntityService.GetActualType(obj);
        }

        /// <summary> 
        /// Getter for the set of entity objects that are part of the Entity graph of objects and are considered 'new'.
        /// </summary>
        /// <value> A <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> object that are in the hierarchy of objects being processed and are considered 'new'; can be <c>null</c>. </value>
        virtual public SpcfArrayList<SpcfEntity> NewEntities {
            get {
				if ( mIsDebugEnabled ){
					sLogger.Debug(" Enter getNewEntries() : In object graph of Entity=[" + mEntityToVisit.EntityInfo.Definition.TypeName() + "]");
				}
				// Same lazy single pass as the other getters; the debug line above is logged
				// before the traversal runs.
				if ( !mIsGraphVisited ){
					mEntityToVisit.Visit( this, true);
					mIsGraphVisited = true;
				}
				if ( mIsDebugEnabled ){
					if ( mNewEntities.Size > 0 ){
						foreach( SpcfEntity newEntity in mNewEntities ){
							sLogger.Debug("MATCHED : New Entity " +newEntity.EntityInfo.Definition.TypeName() + " TempId=["+newEntity.TempId+"]");
						}
					}
					else{
						sLogger.Debug("NO New Entities in object-graph closure of [" + mEntityToVisit.EntityInfo.Definition.TypeName() + "] Id=[" + mEntityToVisit.Id + "]");
					}
				}
				
				// The internal list is returned, in visit order. It is empty, not null, when no
				// new entity was found.
				return mNewEntities;
			}
        }
        
        /// <summary>
        /// Getter for the set of temp ids for entities that have been encoutered during the object-graph traversal.
        /// </summary>
        /// <value> A <see cref="Intuit.Jalrato.Foundations.Portability.Collections.SpcfCollection`1" /> of <see cref="System.String" /> object that are temp ids of the { <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> | <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> }; can be <c>null</c>. </value>
		virtual public SpcfCollection<String> VisitedEntityTempIds {
            get {
				if ( !mIsGraphVisited ){
					mEntityToVisit.Visit( this, true);
					mIsGraphVisited = true;
				}
				if ( mIsDebugEnabled ){
					Debug( 0, "getVisitedEntityTempIds : For Entity [" + mEntityToVisit.EntityInfo.Definition.TypeName() + "] Id=["+ mEntityToVisit.Id + "]");
					ISpcfIterator<SpcfPair<String, SpcfEntity>> mapIterator = mEntityTempIdsVisited.Iterator;
					while( mapIterator.HasNext() ){
						SpcfPair<String, SpcfEntity> pair = mapIterator.Next();
						Debug( 4, "ENCOUNTERED TEMPIds: '" + pair.ValueItem.EntityInfo.Definition.TypeName() + " TempId Key=[" +pair.KeyItem + "]");
					}
				}
				// These are the keys of the temp-id map. They cover every non-extension entity
				// visited, including composition children, so this set is wider than
				// VisitedEntities.
				return mEntityTempIdsVisited.KeyList;
			}
        }
        
        /// <summary>
        /// Getter for the set of id (non-temp id) for entities that have been encoutered during the object-graph traversal.
        /// </summary>
        /// <value> A <see cref="Intuit.Jalrato.Foundations.Portability.Collections.SpcfCollection`1" /> of <see cref="System.String" /> object that are Ids of the { <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> | <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> }; can be <c>null</c>. </value>
		virtual public SpcfCollection<SpcfEntity> VisitedEntities {
            get {
				if ( !mIsGraphVisited ){
					mEntityToVisit.Visit( this, true);
					mIsGraphVisited = true;
				}
				if ( mIsDebugEnabled ){
					Debug( 0, "GetVisitedEntities : For Entity [" + mEntityToVisit.EntityInfo.Definition.TypeName()  + " Id=[" + mEntityToVisit.Id + "]");
					ISpcfIterator<SpcfPair<String, SpcfEntity>> mapIterator = mEntityIdsVisited.Iterator;
					while( mapIterator.HasNext() ){
						SpcfPair<String, SpcfEntity> pair = mapIterator.Next();
						Debug( 4, "ENCOUNTERED IDs: '" + pair.ValueItem.EntityInfo.Definition.TypeName() + " Id Key=[" + pair.KeyItem + "]");
					}
				}
				// These are the values of the id map. They include only entities that were neither
				// composition children nor extensions and already had an id.
				return mEntityIdsVisited.ValueList;
			}
        }

        /// <summary>
        /// Getter for the component identified by "EntityService".
        /// </summary>
        /// <value> Service that provides access to core properties of <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.SpcfEntity" /> objects. </value>
		private static ISpcfEntityService EntityService {
             get {
                // The factory lookup runs on every access; the result is not cached.
                return SpcfComponentFactory.Instance.GetComponent<ISpcfEntityService>("EntityService");
            }
        }
	}
}
