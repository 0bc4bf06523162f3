/*
 * Filters change events from the fail-safe event manager and passes the relevant ones to per-CPU
 * handlers. It also relays model-change notifications on each CPU's overall signature object. A
 * handler's delegate target must be an IFailsafeOverallSignatureChangedObjectsCpuProvider; the
 * custom event accessors key each handler by that provider's CpuObjectId and track the provider in
 * CpuProvider. Object-changed subscriptions are queued and then applied by DoSubscriptionRequests,
 * which keeps the plugin registered with the event manager while any provider exists. The manager
 * calls the HandleObjectsChanged overloads, which check monitored objects and filters before
 * DispatchObjectChange invokes the matching handler.
 */
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base;
    using Siemens.Welrator.Safety.Interfaces;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter;
    using System.Linq;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

    /// <summary>
    /// Implements both the plugin contract called by the event manager and the subscription API
    /// used by per-CPU listeners; the filter context built in the handlers receives this instance
    /// as its data provider.
    /// </summary>
    internal class FailsafeOverallSignatureEventHandlerPlugin : IFailsafeEventHandlerPlugin, IFailsafeOverallSignatureEventProvider, IFailsafeObjectsChangedEventProvider,
                                                                IFailsafeOverallSignatureFilterEvtalinbleDataProvider, IDisposable
    {
        #region private members
        /// <summary>
        /// While this flag is true, DoSubscriptionRequests does nothing, so queued requests wait
        /// until a later call finds it false.
        /// </summary>
        private bool m_InEventHandling;

        /// <summary>
        /// Pending subscription requests: true means add the handler, false means remove it.
        /// Because this is a dictionary filled with Add, a handler can be queued only once per
        /// batch; a second request for the same handler before the batch is applied throws.
        /// </summary>
        private readonly IDictionary<EventHandler<IFailsafeObjectChangedEventArgs>, bool> m_RequestedSubscriptions;
        /// <summary>
        /// Object-changed handler per CPU, keyed by the CpuObjectId of the handler's target
        /// provider. Only one handler per CPU is kept; later adds for the same id are ignored.
        /// </summary>
        private readonly Dictionary<string, EventHandler<IFailsafeObjectChangedEventArgs>> m_ChangedEventMap;

        /// <summary>
        /// Map for subscribed overall signatur events.
        /// Map: key is the plc id, the value is the handler
        /// </summary>
        private readonly Dictionary<string, EventHandler<IFailsafeSignatureEventArgs>> m_ChangedOverallSignatureMap;

        /// <summary>
        /// Map for the associatet notification ids
        /// Map: key is the plc id, the value is a Tuple containing the NoticiationId and a
        /// <see cref="IFailsafeOverallSignatureChangedObjectsCpuProvider"/>
        /// </summary>
        private readonly Dictionary<string, Tuple<NotificationId, IFailsafeOverallSignatureChangedObjectsCpuProvider>> m_NotificationIdsOverallSignature;

        /// <summary>
        /// Cache for the lazily resolved notification service; use the NotificationService property
        /// rather than this field.
        /// </summary>
        private INotificationService m_NotificationService;
        #endregion

        #region properties
        private IClassifier Classifier { get; }

        protected IFailsafeEventManager FailsafeEventManager { get; }

        private ICoreContext CoreContext { get; }

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public IFailsafeOverallSignatureEventFilterFactory FailsafeOverallSignatureEventFilterFactory { get; }

        /// <summary>
        /// Resolves the service through CoreContext on first use, which requires the context to
        /// also implement IServiceProvider or the cast throws. A null result is not cached, so the
        /// lookup is tried again on the next access.
        /// </summary>
        private INotificationService NotificationService
        {
            get
            {
                if (m_NotificationService == null && CoreContext != null)
                {
                    m_NotificationService = ((IServiceProvider)CoreContext).GetService(typeof(INotificationService)) as INotificationService;
                }
                return m_NotificationService;
            }
        }

        public int OrderIndex => 1;

        /// <summary>
        /// Providers that currently have an object-changed handler. Its emptiness decides
        /// registration with the event manager, and its members decide which object ids count as
        /// monitored.
        /// </summary>
        public HashSet<IFailsafeOverallSignatureChangedObjectsCpuProvider> CpuProvider { get; }
        #endregion

        #region Events
        private event EventHandler<IFailsafeObjectChangedEventArgs> FailsafeObjectChanged
        {
            add
            {
                // The provider is taken from the delegate's target, so the handler must be an
                // instance method of a provider: a static method gives a null target and a
                // different target type fails the cast.
                var id = (IFailsafeOverallSignatureChangedObjectsCpuProvider)value.Target;
                // A second handler for an already mapped CPU is dropped silently and its provider
                // is not added to CpuProvider.
                if (!m_ChangedEventMap.ContainsKey(id.CpuObjectId))
                {
                    m_ChangedEventMap.Add(id.CpuObjectId, value);
                    CpuProvider.Add(id);
                }
            }

            remove
            {
                var id = (IFailsafeOverallSignatureChangedObjectsCpuProvider)value.Target;
                // Removal is decided by CPU id, so any handler whose target has the same
                // CpuObjectId removes the stored entry; the HashSet removal uses the target
                // instance itself.
                if (m_ChangedEventMap.ContainsKey(id.CpuObjectId))
                {
                    m_ChangedEventMap.Remove(id.CpuObjectId);
                    CpuProvider.Remove(id);
                }
            }
        }

        private event EventHandler<IFailsafeSignatureEventArgs> OverallSignatureChanged
     {
         add
         {
             // Same delegate-target rule as the object-changed event: the target must be the
             // provider whose CpuObjectId keys the map.
             IFailsafeOverallSignatureChangedObjectsCpuProvider id = (IFailsafeOverallSignatureChangedObjectsCpuProvider)value.Target;
             if (!m_ChangedOverallSignatureMap.ContainsKey(id.CpuObjectId))
             {
                 m_ChangedOverallSignatureMap.Add(id.CpuObjectId, value);
                 // Each newly mapped CPU gets its own model-change subscription on the provider's
                 // overall signature object.
                 RegisterOverallSignatureEvent(id);
             }
         }

         remove
         {
             IFailsafeOverallSignatureChangedObjectsCpuProvider id = (IFailsafeOverallSignatureChangedObjectsCpuProvider)value.Target;
             if (m_ChangedOverallSignatureMap.ContainsKey(id.CpuObjectId))
             {
                 m_ChangedOverallSignatureMap.Remove(id.CpuObjectId);
                 // Drops the CPU's notification subscription as well, so no further signature
                 // callbacks reach a removed handler.
                 UnregisterOverallSignatureEvent(id);
             }
         }
     }
        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="coreContext"></param>
        /// <param name="failsafeObjectFactory"></param>
        /// <param name="classifier"></param>
        /// <param name="failsafeEventManager"></param>
        internal FailsafeOverallSignatureEventHandlerPlugin(ICoreContext coreContext, IFailsafeObjectFactory failsafeObjectFactory, IClassifier classifier,
                                                            IFailsafeEventManager failsafeEventManager, IFailsafeOverallSignatureEventFilterFactory failsafeOverallSignatureEventFilterFactory)
        {
            // All five dependencies are required; a null argument throws before any field or
            // collection is set.
            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            if (classifier == null)
            {
                throw new ArgumentNullException(nameof(classifier));
            }

            if (failsafeEventManager == null)
            {
                throw new ArgumentNullException(nameof(failsafeEventManager));
            }

            if (failsafeOverallSignatureEventFilterFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeOverallSignatureEventFilterFactory));
            }

            // later used to get the NotificationService
            CoreContext = coreContext;
            FailsafeObjectFactory = failsafeObjectFactory;
            FailsafeEventManager = failsafeEventManager;
            FailsafeOverallSignatureEventFilterFactory = failsafeOverallSignatureEventFilterFactory;
            Classifier = classifier;
            m_ChangedEventMap = new Dictionary<string, EventHandler<IFailsafeObjectChangedEventArgs>>();
            m_ChangedOverallSignatureMap = new Dictionary<string, EventHandler<IFailsafeSignatureEventArgs>>();
            CpuProvider = new HashSet<IFailsafeOverallSignatureChangedObjectsCpuProvider>();
            m_RequestedSubscriptions = new Dictionary<EventHandler<IFailsafeObjectChangedEventArgs>, bool>();
            m_NotificationIdsOverallSignature = new Dictionary<string, Tuple<NotificationId, IFailsafeOverallSignatureChangedObjectsCpuProvider>>();
        }
        #endregion

        #region events Api

        /// <summary>
        /// Subscribe to object changed events for 1oo2 changelistener
        /// </summary>
        /// <param name="eventHandler">The event handler</param>
        public void SubscribeObjectsChanged(EventHandler<IFailsafeObjectChangedEventArgs> eventHandler)
        {
            // The request is queued and then processed at once; it is applied immediately unless
            // the in-handling flag holds it back.
            m_RequestedSubscriptions.Add(eventHandler, true);
            DoSubscriptionRequests();
        }

        /// <summary>
        /// Unsubscribe to object changed events for 1oo2 changelistener
        /// </summary>
        /// <param name="eventHandler">The event handler</param>
        public void UnsubscribeObjectsChanged(EventHandler<IFailsafeObjectChangedEventArgs> eventHandler)
        {
            // Removals go through the same queue with a false value, so they are applied in the
            // same pass as any pending additions.
            m_RequestedSubscriptions.Add(eventHandler, false);
            DoSubscriptionRequests();
        }

        /// <summary>
        /// Unsubscribe to overall signature changed of a plc
        /// </summary>
        /// <param name="eventHandler">The event handler</param>
        public void UnsubscribeOverallSignatureChangedEvents(EventHandler<IFailsafeSignatureEventArgs> eventHandler)
        {
            // Goes through the custom remove accessor, which keys by the target provider's CPU id
            // and cancels that CPU's notification.
            OverallSignatureChanged -= eventHandler;
        }

        /// <summary>
        /// Subscribe to overall signature changed of a plc
        /// </summary>
        /// <param name="eventHandler">The event handler</param>
        public void SubscribeOverallSignatureChangedEvents(EventHandler<IFailsafeSignatureEventArgs> eventHandler)
        {
            // Goes through the custom add accessor, which also subscribes the model-change
            // notification for the target provider's CPU.
            OverallSignatureChanged += eventHandler;
        }
        #endregion

        #region private handling
        /// <summary>
        /// Is the library element changed
        /// </summary>
        /// <param name="plcId">The plc id</param>
        /// <param name="modifiedGuids">The modified guids</param>
        /// <returns></returns>
        private bool IsLibraryElementChanged(string plcId, IEnumerable<Guid> modifiedGuids)
        {
            // At most one provider per plc id is expected here; SingleOrDefault throws if two are
            // present and returns null when none is, which yields false.
            var cpuProvider = CpuProvider.SingleOrDefault((IFailsafeOverallSignatureChangedObjectsCpuProvider t) => t.CpuObjectId.Equals(plcId));
            if (cpuProvider == null)
            {
                return false;
            }
            // The same guid list is checked twice, once as type guids and once as library guids,
            // because the event does not say which kind each guid is.
            return IsRelevantTypeGuidChange(cpuProvider, modifiedGuids) || IsRelevantLibraryGuidChange(cpuProvider, modifiedGuids);
        }

        /// <summary>
        /// Is the typeguid relevant for the given changeeventargs and the cpuprovider data.
        /// </summary>
        /// <param name="provider">The CpuProvider</param>
        /// <param name="changedTypeGuids">The modified typeguids</param>
        /// <returns></returns>
        private bool IsRelevantTypeGuidChange(IFailsafeOverallSignatureChangedObjectsCpuProvider provider, IEnumerable<Guid> changedTypeGuids)
        {
            // UsedLibraryGuids maps a library guid to its type guids; flattening the values gives
            // every used type guid. For example, with {L1: [T1, T2]}, a modified list [T2] matches
            // here, [L1] matches only the library check, and [X] matches neither.
            var usedTypeGuids = new HashSet<Guid>(provider.UsedLibraryGuids.SelectMany(k => k.Value));
            return changedTypeGuids.Any((Guid t) => usedTypeGuids.Contains(t));
        }

        /// <summary>
        /// Is the library guid relevant for the given changeeventargs and the cpuprovider data.
        /// </summary>
        /// <param name="provider">The CpuProvider</param>
        /// <param name="changedLibraryGuids">The modified library guids</param>
        /// <returns></returns>
        private bool IsRelevantLibraryGuidChange(IFailsafeOverallSignatureChangedObjectsCpuProvider provider, IEnumerable<Guid> changedLibraryGuids)
        {
            // Checks the dictionary keys, which are the library guids used by the provider.
            return changedLibraryGuids.Any((Guid t) => provider.UsedLibraryGuids.ContainsKey(t));
        }

        /// <summary>
        /// UnregisterOverallSignatureEvent for a particular handler for modelchanged notification of the overall signature
        /// </summary>
        /// <param name="cpuProvider">The cpu provider</param>
        private void UnregisterOverallSignatureEvent(IFailsafeOverallSignatureChangedObjectsCpuProvider cpuProvider)
        {
           // The indexer throws if the CPU has no stored subscription, so this must only follow a
           // successful RegisterOverallSignatureEvent.
           NotificationService.UnsubscribeNotification(m_NotificationIdsOverallSignature[cpuProvider.CpuObjectId].Item1);
           m_NotificationIdsOverallSignature.Remove(cpuProvider.CpuObjectId);
        }

        /// <summary>
        /// Register the OverallSignature event for a particular handler
        /// </summary>
        /// <param name="cpuProvider">The CpuProvider</param>
        private void RegisterOverallSignatureEvent(IFailsafeOverallSignatureChangedObjectsCpuProvider cpuProvider)
        {
            // Watches all model change kinds on the signature object; the returned id is what
            // GetChangedObjects and UnsubscribeNotification need later.
            NotificationId notificationId = NotificationService.SubscribeNotification(NotificationType.ModelChanged,
                                                                                      ModelChangeTypes.All, cpuProvider.OverallSignatureObject,
                                                                                      OnOverallSignatureChanged);
            // Add throws if the CPU already has an entry, which is why a refresh unregisters
            // before registering again.
            m_NotificationIdsOverallSignature.Add(cpuProvider.CpuObjectId, new Tuple<NotificationId, IFailsafeOverallSignatureChangedObjectsCpuProvider>(notificationId, cpuProvider));
        }

        /// <summary>
        /// Process the requested subscriptions and register or unregister this plugin
        /// </summary>
        private void DoSubscriptionRequests()
        {
            if (m_InEventHandling == false)
            {
                if (m_RequestedSubscriptions.Count > 0)
                {
                    // Requests are applied in the dictionary's enumeration order, and each one
                    // passes through the custom accessors, which update both m_ChangedEventMap and
                    // CpuProvider.
                    foreach (var requestedSubscription in m_RequestedSubscriptions)
                    {
                        if (requestedSubscription.Value)
                        {
                            FailsafeObjectChanged += requestedSubscription.Key;
                        }
                        else
                        {
                            FailsafeObjectChanged -= requestedSubscription.Key;
                        }
                    }
                    // The queue is cleared only after every request has been applied.
                    m_RequestedSubscriptions.Clear();
                }

                // The registration decision is made on every pass from the current provider set,
                // even when no request was queued.
                if (CpuProvider.Any())
                {
                    FailsafeEventManager.RegisterEventHandlerPlugin(this);
                }
                else
                {
                    FailsafeEventManager.UnregisterEventHandlerPlugin(this);
                }
            }
        }
        #endregion

        #region private eventhandling
        /// <summary>
        /// eventhandler for overall signaut
        /// </summary>
        /// <param name="notificationType"></param>
        /// <param name="changeType"></param>
        /// <param name="modelChanges"></param>
        private void OnOverallSignatureChanged(NotificationType notificationType, ModelChangeTypes changeType,
                                               IModelChanges modelChanges)
        {
            // Iterates over a copy because RefreshOverallSignatureEvent removes and re-adds
            // entries in m_NotificationIdsOverallSignature, and changing a dictionary while
            // enumerating it throws.
            foreach (KeyValuePair<string, Tuple<NotificationId, IFailsafeOverallSignatureChangedObjectsCpuProvider>> entries in m_NotificationIdsOverallSignature.ToDictionary(entries => entries.Key, entries => entries.Value))
            {
                // Changed objects are fetched with the notification id current at the start of the
                // loop, before any refresh in this pass replaces it.
                ICollection<ObjectId> ocObjects = modelChanges.GetChangedObjects(entries.Value.Item1);
                foreach (ObjectId objectId in ocObjects)
                {
                    if (m_ChangedOverallSignatureMap.ContainsKey(entries.Key))
                    {
                        // Raises the CPU's signature handler once for each changed object, then
                        // renews that CPU's subscription.
                        m_ChangedOverallSignatureMap[entries.Key](this,
                                                                  new FailsafeSignatureEventArgs(objectId));
                        RefreshOverallSignatureEvent(entries.Value.Item2);
                    }
                }
            }
        }

        /// <summary>
        /// Register/Unregister event if the overallsignature object was recreated
        /// </summary>
        /// <param name="cpuProvider"></param>
        private void RefreshOverallSignatureEvent(IFailsafeOverallSignatureChangedObjectsCpuProvider cpuProvider)
        {
            // Resubscribing makes the notification follow the provider's current signature object.
            // When the provider reports no signature object, the existing subscription is kept as
            // it is.
            if (cpuProvider.HasOverallSignatureObject)
            {
                UnregisterOverallSignatureEvent(cpuProvider);
                RegisterOverallSignatureEvent(cpuProvider);
            }
        }
        #endregion

        #region IDisposable implementation

        /// <summary>
        /// unregister object changed event when this object was disposed
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unregistering happens only while object-change handlers exist. Signature
                // notifications are unsubscribed; queued requests are left as they are.
                if (m_ChangedEventMap.Count > 0)
                {//unregister all other changes
                    FailsafeEventManager.UnregisterEventHandlerPlugin(this);
                }
                // Every signature notification is unsubscribed before the map is cleared;
                // m_ChangedEventMap and CpuProvider keep their contents.
                foreach (Tuple<NotificationId, IFailsafeOverallSignatureChangedObjectsCpuProvider> entry in m_NotificationIdsOverallSignature.Values)
                {
                    NotificationService.UnsubscribeNotification(entry.Item1);
                }
                m_NotificationIdsOverallSignature.Clear();
                m_ChangedOverallSignatureMap.Clear();
            }
        }
        #endregion

        #region IFailsafeEventHandlerPlugin implementation

        /// <summary>
        /// Handle object changed
        /// </summary>
        /// <param name="failsafeObjectChangedEventArgs">changed args</param>
        public void HandleObjectsChanged(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
         {
            if(failsafeObjectChangedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectChangedEventArgs));
            }

             // Fail-safe classified changes pass without the monitored-object test;
             // DispatchObjectChange still decides which handler receives them.
             if (failsafeObjectChangedEventArgs.IsFailsafeClassified || IsChangeOfMonitoredObject(failsafeObjectChangedEventArgs.CausingObject.Id))
             {
                DispatchObjectChange(failsafeObjectChangedEventArgs);
             }
         }

        /// <summary>
        /// Handle the overall signature
        /// </summary>
        /// <param name="failsafeObjectChangedEventArgs">Failsafe object changed event args</param>
        public void HandleObjectsChanged(IFailsafeCoreObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            if(failsafeObjectChangedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectChangedEventArgs));
            }

            // Only changes to objects used by some provider are considered at all.
            if (IsChangeOfMonitoredObject(failsafeObjectChangedEventArgs.CausingObject.Id))
            {
                // Deletions skip both filter stages and are dispatched directly.
                if (!failsafeObjectChangedEventArgs.ObjectChanges.IsDeleted)
                {
                    // A new filter context is built for each event, with this plugin as its data
                    // provider.
                    IFailsafeOverallSignatureEventFilterContext liveContext = FailsafeOverallSignatureEventFilterFactory.GetFailsafeOverallSignatureEventFilterContext(CoreContext, FailsafeObjectFactory, this, Classifier);

                    // apply prefilter
                    if (!FailsafeOverallSignatureEventFilterFactory.GetEventPreFilter().Any((IEventFilter<IFailsafeCoreObjectChangedEventArgs> t) => t.ApplyFilterAndMatched(liveContext, failsafeObjectChangedEventArgs)))
                    {
                        return;
                    }

                    // apply main filter condition checks
                    foreach (IEventFilter<IFailsafeCoreObjectChangedEventArgs> condition in FailsafeOverallSignatureEventFilterFactory.GetEventMainFilter())
                    {
                        if (condition.IsFilterRelevant(liveContext, failsafeObjectChangedEventArgs))
                        {
                            if (!condition.Matches(liveContext, failsafeObjectChangedEventArgs))
                            {
                                return;
                            }
                        }
                    }
                }

                DispatchObjectChange(failsafeObjectChangedEventArgs);
            }
        }

        /// <summary>
        /// Handle change of library element
        /// </summary>
        /// <param name="failsafeObjectChangedEventArgs">Failsafe library element changed event args</param>
        public void HandleObjectsChanged(IFailsafeLibraryElementChangedEventArgs failsafeObjectChangedEventArgs)
        {
            if (failsafeObjectChangedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectChangedEventArgs));
            }

            // The causing object's id is used as the plc id for looking up the provider whose
            // library usage is checked.
            if (IsLibraryElementChanged(failsafeObjectChangedEventArgs.CausingObject.Id, failsafeObjectChangedEventArgs.Guids))
            {
                DispatchObjectChange(failsafeObjectChangedEventArgs);
            }
        }

        /// <summary>
        /// Handle object changed for blockinterface
        /// </summary>
        /// <param name="failsafeBlockInterfaceChangedEventArgs">blockinterface changed args</param>
        public void HandleObjectsChanged(IFailsafeBlockInterfaceChangedEventArgs failsafeBlockInterfaceChangedEventArgs)
        {
            if (failsafeBlockInterfaceChangedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(failsafeBlockInterfaceChangedEventArgs));
            }

            if (IsChangeOfMonitoredObject(failsafeBlockInterfaceChangedEventArgs.CausingObject.Id))
            {
                // exclude pure deletions (support offline change)
                if (failsafeBlockInterfaceChangedEventArgs.BlockInterfaceChangedObject.BlockInterfaceChangeInformations
                                                                                      .Any(t => t.OperationOfChange != ChangeOperation.Delete))
                {
                    IFailsafeOverallSignatureEventFilterContext liveContext = FailsafeOverallSignatureEventFilterFactory.GetFailsafeOverallSignatureEventFilterContext(CoreContext, FailsafeObjectFactory, this, Classifier);

                    // As with the main filters, each relevant block-interface filter must match,
                    // and the first mismatch returns without dispatching.
                    foreach (IEventFilter<IFailsafeBlockInterfaceChangedEventArgs> condition in FailsafeOverallSignatureEventFilterFactory.GetEventBlockInterfaceFilter())
                    {
                        if (condition.IsFilterRelevant(liveContext, failsafeBlockInterfaceChangedEventArgs))
                        {
                            if (!condition.Matches(liveContext, failsafeBlockInterfaceChangedEventArgs))
                            {
                                return;
                            }
                        }
                    }
                    DispatchObjectChange(failsafeBlockInterfaceChangedEventArgs);
                }
            }
        }

        /// <summary>
        /// Handle change of nvt
        /// </summary>
        /// <param name="failsafeNvtChangedEventArgs">fail-safe NVT changed args</param>
        public void HandleObjectsChanged(IFailsafeNvtChangedEventArgs failsafeNvtChangedEventArgs)
        {
            // The argument is used without a null check, so a null argument fails when
            // CausingObject is read.
            if (IsChangeOfMonitoredObject(failsafeNvtChangedEventArgs.CausingObject.Id))
            {
                // Marking the change as fail-safe classified lets a block-type cause pass the
                // classification test in DispatchObjectChange.
                failsafeNvtChangedEventArgs.IsFailsafeClassified = true;
                DispatchObjectChange(failsafeNvtChangedEventArgs);
            }
        }

        /// <summary>
        /// Routes a change by the type of its causing object: a PLC change goes to every provider
        /// that uses it, a fail-safe block change goes to the handler of its related PLC, and other
        /// types are not passed on.
        /// </summary>
        private void DispatchObjectChange(IFailsafeObjectChangedEventArgs eventArgs)
        {
            // Is fail-safe PLC changed
            if (eventArgs.CausingObject.ObjectType == ChangedObjectType.Plc)
            {
                // Enumerates a snapshot of the providers, so a handler that subscribes or
                // unsubscribes during the call does not change the set being enumerated. Each
                // provider found here is expected to have an entry in m_ChangedEventMap, or the
                // indexer throws.
                foreach (IFailsafeOverallSignatureChangedObjectsCpuProvider cpuProvider in CpuProvider.ToArray().Where((cpuProvider) => cpuProvider.UsesObjectId(eventArgs.CausingObject.Id)))
                {
                    m_ChangedEventMap[cpuProvider.CpuObjectId](this, eventArgs);
                }
            }
            // Is fail-safe FB changed
            else if (eventArgs.CausingObject.ObjectType == ChangedObjectType.Bl && eventArgs.IsFailsafeClassified)
            {
                // A block-type cause is cast to ChangedBlObject to read its owning PLC; a cause
                // object of any other class fails the cast.
                string plcId = ((ChangedBlObject)eventArgs.CausingObject).RelatedPlcId;
                if (m_ChangedEventMap.ContainsKey(plcId))
                {
                    m_ChangedEventMap[plcId](this, eventArgs);
                }
            }
        }

        private bool IsChangeOfMonitoredObject(string objectId)
        {
            // An id is monitored when any current provider reports using it, so an empty provider
            // set monitors nothing.
            return CpuProvider.Any((cpuProvider) => cpuProvider.UsesObjectId(objectId));
        }
        #endregion

        /// <summary>
        /// Handle multiple object changed
        /// </summary>
        /// <param name="failsafeCoreObjectsChangedEventArgs">changed args</param>
        public void HandleObjectsChanged(IFailsafeCoreObjectsChangedEventArgs failsafeCoreObjectsChangedEventArgs)
        {
        }
    }
}
