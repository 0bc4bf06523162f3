using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
 
namespace Siemens.Welrator.Safety.Interface.Common.FailsafeNotification.Implementation
{
    /// <summary>
    /// Remark: The class is not threadsave. If you had more than one thread at the same time accessing this class,
    /// you would have to handle a synchonization object outside of this class.
    /// </summary>
    internal class FailsafeNotificationService : IFailsafeNotificationService, IDisposable
    {
        #region Fields
        /// <summary>
        /// Maps each type id to the context objects registered for it. The same object may be
        /// listed more than once, and a type stays subscribed while its list has any entry.
        /// </summary>
        internal class NotificationContext
        {
            private readonly Dictionary<TypeId, List<object>> m_ContextObjectDictionary = 
                                                        new Dictionary<TypeId, List<object>>();
            public void Clear()
            {
                m_ContextObjectDictionary.Clear();
            }
            public void AddContext(object contextObject, TypeId id)
            {
                // Throws before the list is touched, so Register with a null context adds nothing
                // and never attaches an event handler.
                if (contextObject == null) { throw new ArgumentNullException("contextObject"); }
                List<object> objectList;
                if(m_ContextObjectDictionary.TryGetValue(id, out objectList))
                {
                    objectList.Add(contextObject);
                }
                else
                {
                    m_ContextObjectDictionary.Add(id, new List<object> { contextObject});
                }
            }
            /// <summary>
            /// Removes one occurrence per call, so an object registered twice must be removed
            /// twice. Removing an unknown object or type id does nothing.
            /// </summary>
            public void RemoveContext(object contextObject, TypeId id)
            {
                if (contextObject == null) { throw new ArgumentNullException("contextObject"); }
                List<object> objectList;
                if (m_ContextObjectDictionary.TryGetValue(id, out objectList))
                {
                    // An emptied list stays in the dictionary, which is why the queries below
                    // check Any() and not only the key.
                    objectList.Remove(contextObject);
                }
            }

            public IEnumerable<TypeId> TypeIdsWithContextObject
            {
                get 
                { 
                    return from a in m_ContextObjectDictionary
                           where a.Value.Any()
                           select a.Key; 
                }
            }
            public bool HasContextObjects(TypeId id)
            {
                return m_ContextObjectDictionary.ContainsKey(id) && m_ContextObjectDictionary[id].Any();
            }

        }
        // Contains a dictionary with all supported notification types for model events..
        // failsafe notification supports created, deleted, created and deleted or attribute changed events
        private static IDictionary<ModelChangeTypes, Func<IObjectChanges, Boolean>> s_ObjectChangeMap;

        // Holds the wrapped notification service and the notification and model change types to process.
        private readonly FailsafeNotificationServiceCreation m_FailsafeNotificationServiceCreation;

        // Contains all registered notification descriptors that have been processed for registration.
        // It maps the notification id received from the underlying notification service to the
        // notification type it has been subscribed for.
        private readonly IDictionary<NotificationId, NotificationType> m_NotificationIds;

        // Contains all the external registered descriptors.
        private readonly NotificationContext m_NotificationContext;

        /// <summary>
        /// Chosen once in the constructor from s_ObjectChangeMap by the configured
        /// ModelChangeTypes. It decides which reported objects reach the event.
        /// </summary>
        private Func<IObjectChanges, bool> m_ObjectNeedsChanging;

        // Guard...
        private Boolean m_Disposed;
        #endregion

        #region Private methods
        /// <summary>
        /// Needed for the notification results handling... contains the modelchanges object that has been passed to the
        /// handler method called from the notification service.
        /// </summary>
        private IModelChanges m_CurrentModelchanges;

        // Contains all the objects that have been removed or created in a notification handling context.
        private IDictionary<ObjectId, IObjectChanges> m_CurrentObjectsToChange;
        
        // Store the currently processed notification type in a notification handling context.
        private NotificationType m_CurrentNotificationType;
        /// <summary>
        /// Constructor.
        /// </summary>
        public FailsafeNotificationService(FailsafeNotificationServiceCreation failsafeNotificationServiceCreation)
        {
            if(failsafeNotificationServiceCreation == null)
            {
                throw new ArgumentNullException("failsafeNotificationServiceCreation");
            }
            m_FailsafeNotificationServiceCreation = failsafeNotificationServiceCreation;
            m_NotificationIds = new Dictionary<NotificationId, NotificationType>();
            m_NotificationContext = new NotificationContext();

            // The static map must exist before InitObjectNeedsChanging looks the configuration up
            // in it.
            InitObjectChangeMap();

            // Throws InvalidOperationException for any ModelChangeTypes value that is not a key of
            // the map, so such a service is never constructed.
            InitObjectNeedsChanging(); 
        }
        /// <summary>
        /// Internal helper in order to check if an object change occured event needs to be invoked (i.e. at least one
        /// object needs to change.
        /// </summary>
        private Boolean EventNeedsInvoking { get { return m_CurrentObjectsToChange.Count > 0; } }
         
        #endregion

        #region IFailsafeNotificationService Members
        /// <summary>
        /// Registers a provided TypeId to the notification handling and subscribes the passed context object
        /// for receiving occurred events.
        /// </summary>
        public void Register(TypeId typeId, IAttributeChangedEventProvider contextObject)
        {
            RegisterInternal(typeId, contextObject);
            // Attached only after RegisterInternal succeeds, so a failed registration leaves no
            // handler behind.
            ChangeOccuredEvent += contextObject.OnChangeOccuredEventArgs;
        }

        /// <summary>
        /// Unregisters a previousely added TypeId from the ModelChange notification handling.
        /// Unsubscribes the passed context object.
        /// </summary>
        public void Unregister(TypeId typeId, IAttributeChangedEventProvider contextObject)
        {
            UnregisterInternal(typeId, contextObject);
            ChangeOccuredEvent -= contextObject.OnChangeOccuredEventArgs;
        }

        /// <summary>
        /// Registers a provided ITypeId TypeId to the notification handling.
        /// </summary>
        public void Register(TypeId typeId)
        {
            // The service registers itself as the context object. Two Register(typeId) calls
            // therefore need two Unregister(typeId) calls before the type is dropped.
            RegisterInternal(typeId, this);
        }

        /// <summary>
        /// Unregisters a previousely added TypeId from the ModelChange notification handling.
        /// </summary>
        public void Unregister(TypeId typeId)
        {
            UnregisterInternal(typeId, this);
        }

        /// <summary>
        /// Factory method.
        /// </summary>
        public IAttributeChangedNotification CreateAttributeChangedNotification(IFObject fObject, params String[] attributeNames)
        {
            return new AttributeChangedNotification(attributeNames, fObject, this);
        }

        // Raised with the objects that have changed in a notification handling context.
        public event EventHandler<ChangeOccuredEventArgs> ChangeOccuredEvent;

        /// <summary>
        /// Checks if the wrapped service is the same as requested notification service.
        /// This is needed to share the notification service between owners.
        /// </summary>
        public Boolean WrapsNotificationService(INotificationService notificationService)
        {
            // Lets owners share one wrapper per underlying notification service.
            return m_FailsafeNotificationServiceCreation.NotificationService == notificationService;
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Disposal (IDisposable).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposal (IDisposable).
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Dispose(Boolean disposing)
        {
            // Makes repeated Dispose calls a no-op. The Synchronized attribute locks the instance,
            // so two concurrent Dispose calls cannot both unsubscribe.
            if (m_Disposed)
            {
                return;
            }

            // Runs on both the disposing and the finalizer path, before the derived-class hooks.
            UnregisterAtDispose();

            if (disposing)
            {
                DisposeManaged();
            }

            DisposeUnmanaged();
            m_Disposed = true;
        }

        /// <summary>
        /// Exists in order to dispose dereived classes.
        /// </summary>
        protected virtual void DisposeManaged() { }
        protected virtual void DisposeUnmanaged() { }
        #endregion

        /// <summary>
        /// Unregisters from the notification service and releases all subscribers and context objects.
        /// </summary>
        protected virtual void UnregisterAtDispose()
        {
            UnregisterFromService();

            // Drops all subscribers so the service no longer keeps them reachable.
            ChangeOccuredEvent = null;
            // remove strong references
            m_NotificationContext.Clear();
        }

        /// <summary>
        /// Registers a provided TypeId to the ModelChange notification handling.
        /// </summary>
        private void RegisterInternal(TypeId typeId, Object contextObject)
        {
            CheckForDisposed();
            // Must be computed before AddContext. Only the first context object for a type changes
            // the subscribed type set; later ones reuse the current subscription.
            Boolean needsReSubscription = !m_NotificationContext.HasContextObjects(typeId);

            m_NotificationContext.AddContext(contextObject, typeId);

            if (needsReSubscription)
            {
                ReSubscribeRegisteredTypeIds();
            }
        }

        /// <summary>
        /// Unregisters a previousely added TypeId from the ModelChange notification handling.
        /// </summary>
        private void UnregisterInternal(TypeId typeId, Object contextObject)
        {
            CheckForDisposed();

            m_NotificationContext.RemoveContext(contextObject, typeId);
            // Another context object still needs this type, so the subscription stays as it is.
            if(m_NotificationContext.HasContextObjects(typeId))
            {
                return;
            }

            // The last context for this type is gone, so the subscription is rebuilt without it.
            ReSubscribeRegisteredTypeIds();
        }

        /// <summary>
        /// CheckForDisposed helper.
        /// </summary>
        private void CheckForDisposed()
        {
            if (!m_Disposed)
            {
                return;
            }
            throw new ObjectDisposedException(GetType().FullName);
        }

        /// <summary>
        /// A change of one TypeId means that we need to re-subscribe a new notification id result containing the new and old
        /// TypeIds in order to get notified at all TypeIds.
        /// </summary>
        private void ReSubscribeRegisteredTypeIds()
        {
            // Each notification type holds one subscription that covers all registered type ids.
            // Changing the set means dropping every id and subscribing again with the full set.
            UnregisterFromService();
            // The query is evaluated here against the current context, after the add or remove has
            // happened.
            RegisterTypeId(m_NotificationContext.TypeIdsWithContextObject);
        }

        /// <summary>
        /// Helper method in order to unregister all current notification ids.
        /// </summary>
        private void UnregisterFromService()
        {
            foreach(NotificationId notificationId in m_NotificationIds.Keys)
            {
                m_FailsafeNotificationServiceCreation.NotificationService.UnsubscribeNotification(notificationId);
            }
            // Cleared after the loop, because removing entries while iterating Keys would throw.
            m_NotificationIds.Clear();
        }

        /// <summary>
        /// Invokes the ObjectChangeOccured event and passes the current model change result properties.
        /// </summary>
        private void InvokeChangeOccuredEvent()
        {
            // Object Change...notification.
            ChangeOccuredEvent?.Invoke(this,
                new ChangeOccuredEventArgs(m_CurrentObjectsToChange, m_CurrentNotificationType)); 
        }

        /// <summary>
        /// Registers a type id to process wtih the notification service.
        /// </summary>
        private void RegisterTypeId(IEnumerable<TypeId> typeIds)
        {
            // With no registered types nothing is subscribed, so unregistering the last type
            // leaves the service silent.
            if (!typeIds.Any())
            {
                return;
            }

            foreach(NotificationType notificationType in m_FailsafeNotificationServiceCreation.NotificationTypes)
            {
                NotificationId notificationId = m_FailsafeNotificationServiceCreation.NotificationService.
                    SubscribeNotification(notificationType,
                                          m_FailsafeNotificationServiceCreation.ModelChangeTypes,
                                          typeIds, OnNotificationReceived);
                // A rejected subscription is not stored, so notifications of that type find no ids
                // and raise no event.
                if(notificationId != NotificationId.InvalidId)
                {
                    m_NotificationIds.Add(notificationId, notificationType);
                }
            }
        }

        /// <summary>
        /// Callback Handler from the notification service. Holds all information about an appeared model change / changes...
        /// </summary>
        private void OnNotificationReceived(NotificationType notificationtype, ModelChangeTypes modelchangetypes, IModelChanges modelchanges)
        {
            // Ignores callbacks whose notification type is not configured, or whose change flags
            // share no bit with the configured ModelChangeTypes.
            if (NotMyNotification(notificationtype, modelchangetypes))
            {
                return;
            }
            // Stored for the helper methods below, which read it during this callback only.
            m_CurrentModelchanges = modelchanges;
            // Process actual objects that have changed.
            GetObjectsChanged(notificationtype);

            // No event is raised when no reported object matches the configured change kind.
            if (EventNeedsInvoking)
            {
                InvokeChangeOccuredEvent();     
            }        
        }

        /// <summary>
        /// Helper method to distinguish if the change should be handled by this object, i.e. the change concerns an
        /// object that this class has been specified to handle (i.e. the ModelChangeTypes and NotificationTypes it should
        /// process).
        /// </summary>
        private bool NotMyNotification(NotificationType notificationtype, ModelChangeTypes modelchangetypes)
        {
            return !m_FailsafeNotificationServiceCreation.NotificationTypes.Contains(notificationtype) ||
                ((modelchangetypes & m_FailsafeNotificationServiceCreation.ModelChangeTypes) == 0);
        }

        /// <summary>
        /// Retrieves all objects that have changed. I.e. all objects that have ether been removed or created.
        /// </summary>
        private void GetObjectsChanged(NotificationType notificationtype)
        {
            // A new dictionary is created for every callback, not cleared, so event args from an
            // earlier callback keep their own contents.
            m_CurrentObjectsToChange = new Dictionary<ObjectId, IObjectChanges>();
            m_CurrentNotificationType = notificationtype;

            // Use the nested ids to retrieve object changes.
            foreach (NotificationId notificationId in GetValidNotificationIds(notificationtype))
            {
                GetObjectsChangedForNotificationId(notificationId);
            }   
        }

        /// <summary>
        /// Returns all notification ids of the actual notification type.
        /// </summary>
        private IEnumerable<NotificationId> GetValidNotificationIds(NotificationType notificationtype)
        {
            // Lazy query. It reads m_NotificationIds when enumerated, inside GetObjectsChanged.
            return from t in m_NotificationIds
                   where t.Value == notificationtype
                   select t.Key;
        }

        /// <summary>
        /// Processes the actual model changes for the specified notification Id.
        /// </summary>
        private void GetObjectsChangedForNotificationId(NotificationId notificationId)
        {
            foreach (ObjectId objectId in m_CurrentModelchanges.GetChangedObjects(notificationId))
            {
                if (ChangesAreNeeded(objectId))
                {
                    // GetObjectChanges is looked up again here after the filter. Both calls use
                    // the same model changes of this callback.
                    m_CurrentObjectsToChange.Add(objectId, m_CurrentModelchanges.GetObjectChanges(objectId));
                }
            }       
        }

        /// <summary>
        /// Checks if the object need to be changed, i.e. the object changes contain the specified return value.
        /// Checked are the ModelChangeTypes of this object and the given IObjectChanges.
        /// </summary>
        private Boolean ChangesAreNeeded(ObjectId objectId)
        {
            return m_ObjectNeedsChanging(m_CurrentModelchanges.GetObjectChanges(objectId));
        }

        /// <summary>
        /// Retrieves the condition method that checks if the specified object contains the object change type that this
        /// FailsafeNotificationService has been specified with.
        /// </summary>
        private void InitObjectNeedsChanging()
        {
            // The lookup needs an exact key match, not a bitwise test. A combination such as
            // ObjectCreated | AttributesChanged is rejected unless it is itself a key.
            if (!s_ObjectChangeMap.ContainsKey(m_FailsafeNotificationServiceCreation.ModelChangeTypes))
            {
                throw new InvalidOperationException(m_FailsafeNotificationServiceCreation.ModelChangeTypes + 
                                                    " is not supported!");
            }
            m_ObjectNeedsChanging = s_ObjectChangeMap[m_FailsafeNotificationServiceCreation.ModelChangeTypes];
        }

        /// <summary>
        /// Initializes the objectchange map used to determine if an object change happened.
        /// </summary>
        private void InitObjectChangeMap()
        {
            // Built once and shared by all instances. Every constructor calls this, so later
            // instances reuse the first map.
            if (s_ObjectChangeMap == null)
            {
                s_ObjectChangeMap = 
                    new Dictionary<ModelChangeTypes, Func<IObjectChanges, Boolean>>();
                AddModelChangesToMap();
            }
        }

        /// <summary>
        /// Contains the map of model changes (allowed ones...only these allow the use of the failsafe notification service..)
        /// </summary>
        private void AddModelChangesToMap()
        {
            // Object created...
            s_ObjectChangeMap.Add(ModelChangeTypes.ObjectCreated, t => t.IsCreated);
            // Object created in an external archive...
            s_ObjectChangeMap.Add(ModelChangeTypes.ObjectCreatedExternalArchive, t => t.IsCreated);
            // This key matches only when ObjectCreatedOrDeleted is configured as that exact value.
            s_ObjectChangeMap.Add(ModelChangeTypes.ObjectCreatedOrDeleted, t => t.IsCreated || t.IsDeleted);
            s_ObjectChangeMap.Add(ModelChangeTypes.ObjectDeleted, t => t.IsDeleted);
            s_ObjectChangeMap.Add(ModelChangeTypes.AttributesChanged, t => t.IsAttributesChanged);
            // One key made of four flags together. Configuring any one or two of them alone does
            // not select this predicate, except AttributesChanged, which has its own entry.
            s_ObjectChangeMap.Add(ModelChangeTypes.RelationsChanged | ModelChangeTypes.ChildRelationsChanged | ModelChangeTypes.AttributesChanged | ModelChangeTypes.ObjectDeleteMarked,
                t => t.IsChanged);
        }
    }
}
