using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    /// <summary>
    /// Plugin source for providing the event OnChangedFailsafeObject.
    /// This event has a 1:1 mapping to <see cref="IFailsafeAccessControlProviderChangedObjectsCpuProvider"/>.
    /// The plugin manages using a dictionary. This may highly impact the performance when having lots of projects open simultanously.
    /// Note: You may possibly prefer doing anything structurally instead of a callback event like implementing a chain of responsibility.
    /// Nevertheless it was decided to have the plugin decoupling the event from being an inherited structural part.
    /// </summary>
    internal class FailsafeAccessControlEventHandlerPlugin : IFailsafeEventHandlerPlugin, IFailsafeObjectsChangedEventProvider, IDisposable
    {
        /// <summary>
        /// Keyed by CPU object id, with one handler per CPU.
        /// </summary>
        private readonly Dictionary<string, EventHandler<IFailsafeObjectChangedEventArgs>> m_ChangedEventMap;
        private readonly HashSet<IFailsafeAccessControlProviderChangedObjectsCpuProvider> m_CpuProviderMap;
        /// <summary>
        /// Pending subscribe (true) or unsubscribe (false) requests, held back while an event is
        /// being handled.
        /// </summary>
        private readonly IDictionary<EventHandler<IFailsafeObjectChangedEventArgs>, bool> m_RequestedSubscriptions;
        private bool m_InEventHandling;

        private ICoreContext CoreContext { get; }

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        private IFailsafeEventManager FailsafeEventManager { get; }

        private IFailsafeAccessControlEventFilterFactory FailsafeAccessControlEventFilterFactory { get; }

        private ILibraryKnowHow LibraryKnowHow { get; }

        public IClassifier Classifier { get; }

        /// <summary>
        /// Whenever an object changed event is fired any filters are applied and anything which should not be notified will be skipped
        /// Queried changed object is a projection of <see cref="IFailsafeObjectChangedEventArgs.CausingObject"/>.
        /// Could be any subset of <see cref="IFailsafeObjectChangedEventArgs"/> assumably <see cref="IFailsafeObjectChangedEventArgs.CausingObject"/>.
        /// <see cref="IFailsafeObjectChangedEventArgs.OwningCpuId"/> will be filled with the CPU of the queried fail-safe object. 
        /// As such the event listener can query whether this caused object belongs to its domain.
        /// Event will be fired on the user thread - do not implement long running blocking stuff inside this event handle (like displaying a dialog).
        /// </summary>
        /// <seealso cref="IFailsafeObjectChangedEventArgs"/>
        event EventHandler<IFailsafeObjectChangedEventArgs> FailsafeObjectChanged
        {
            add
            {
                // The handler's target must be the CPU provider itself, because its CpuObjectId
                // keys the map; a static method or any other target fails this cast.
                var tiaCpuState = (IFailsafeAccessControlProviderChangedObjectsCpuProvider)value.Target;
                // Only one handler per CPU id is kept; a second subscription for the same CPU is
                // ignored and does not replace the first one.
                if (!m_ChangedEventMap.ContainsKey(tiaCpuState.CpuObjectId))
                {
                    m_ChangedEventMap.Add(tiaCpuState.CpuObjectId, value);
                    m_CpuProviderMap.Add(tiaCpuState);
                }
            }

            remove
            {
                var tiaCpuState = (IFailsafeAccessControlProviderChangedObjectsCpuProvider)value.Target;
                // Removal goes by the CPU id, not by the delegate, so any handler whose target has
                // that id removes the stored entry.
                if (m_ChangedEventMap.ContainsKey(tiaCpuState.CpuObjectId))
                {
                    m_ChangedEventMap.Remove(tiaCpuState.CpuObjectId);
                    m_CpuProviderMap.Remove(tiaCpuState);
                }
            }
        }

        /// <summary>
        /// Library type guids whose changes count as fail-safe library changes.
        /// </summary>
        private HashSet<Guid> m_SafetyLibGuids = new HashSet<Guid> {
                        LibGuids.SafetyFunctions,
                        LibGuids.SafetyTimer,
                        LibGuids.SafetyCounter,
                        LibGuids.SafetyConversion,
                        LibGuids.SafetyOperate,
                        LibGuids.SafetyShiftAndRotate,
                        LibGuids.ProfibusProfinet,
                        LibGuids.S7Communication,
                        LibGuids.Move,
                        LibGuids.Mobile,
                        new Guid("99BE5FAB-BC91-4803-AAC3-85A073A90F20")
        }; //"F-HWD-OPN" is not known by LibGuids

        internal FailsafeAccessControlEventHandlerPlugin(ICoreContext coreContext, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeEventManager failsafeEventManager, IFailsafeAccessControlEventFilterFactory failsafeAccessControlEventFilterFactory, IClassifier classifier, ILibraryKnowHow libraryKnowHow)
        {
            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }
            if (failsafeEventManager == null)
            {
                throw new ArgumentNullException(nameof(failsafeEventManager));
            }
            if (failsafeAccessControlEventFilterFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeAccessControlEventFilterFactory));
            }
            if (classifier == null)
            {
                throw new ArgumentNullException(nameof(classifier));
            }
            if (libraryKnowHow == null)
            {
                throw new ArgumentNullException(nameof(libraryKnowHow));
            }

            CoreContext = coreContext;
            FailsafeObjectFactory = failsafeObjectFactory;
            FailsafeEventManager = failsafeEventManager;
            FailsafeAccessControlEventFilterFactory = failsafeAccessControlEventFilterFactory;
            Classifier = classifier;
            LibraryKnowHow = libraryKnowHow;
            m_ChangedEventMap = new Dictionary<string, EventHandler<IFailsafeObjectChangedEventArgs>>();
            m_CpuProviderMap = new HashSet<IFailsafeAccessControlProviderChangedObjectsCpuProvider>();
            m_RequestedSubscriptions = new Dictionary<EventHandler<IFailsafeObjectChangedEventArgs>, bool>();
        }

        /// <summary>
        /// <see cref="IFailsafeEventHandlerPlugin.OrderIndex"/>
        /// </summary>
        public int OrderIndex => 2;

        /// <summary>
        /// Sets up to the <see cref="FailsafeObjectChanged"/> event in PLC communicator UI context.
        /// </summary>
        /// <param name="eventHandler"></param>
        public void SubscribeObjectsChanged(EventHandler<IFailsafeObjectChangedEventArgs> eventHandler)
        {
            // should be called on UI thread - never mind
            m_RequestedSubscriptions[eventHandler] = true;
            // Applied at once unless an event is being handled; in that case it is applied when
            // handling ends.
            DoSubscriptionRequests();
        }

        /// <summary>
        /// Tears down the <see cref="FailsafeObjectChanged"/> event in PLC communicator UI context.
        /// </summary>
        /// <param name="eventHandler"></param>
        public void UnsubscribeObjectsChanged(EventHandler<IFailsafeObjectChangedEventArgs> eventHandler)
        {
            // should be called on UI thread - never mind
            m_RequestedSubscriptions[eventHandler] = false;
            DoSubscriptionRequests();
        }

        private void DoSubscriptionRequests()
        {
            // Handlers run while this flag is set, so changing the maps now would break the
            // enumerations in progress; queued requests are applied by the finally block of the
            // handling method.
            if (m_InEventHandling)
            {
                // skip to prevent modification exception  - do subscriptions after processing
                return;
            }

            if (m_RequestedSubscriptions.Count > 0)
            {
                // Requests are applied in the order they were queued, so a subscribe followed by
                // an unsubscribe leaves the provider unregistered.
                foreach (var eventSubscriptionRequest in m_RequestedSubscriptions)
                {
                    if (eventSubscriptionRequest.Value)
                    {
                        FailsafeObjectChanged += eventSubscriptionRequest.Key;
                    }
                    else
                    {
                        FailsafeObjectChanged -= eventSubscriptionRequest.Key;
                    }
                }
                m_RequestedSubscriptions.Clear();
            }

            // The plugin stays registered with the event manager only while at least one CPU
            // provider listens; after the last one leaves, no further change events arrive.
            if (m_CpuProviderMap.Any())
            {
                FailsafeEventManager.RegisterEventHandlerPlugin(this);
            }
            else
            {
                FailsafeEventManager.UnregisterEventHandlerPlugin(this);
            }
        }

        private void DispatchObjectChange(IFailsafeObjectChangedEventArgs eventArgs)
        {
            // Core objects go to every provider that uses the raw object; block logic objects go
            // only to the related PLC, and only when they are classified as fail-safe.
            if (eventArgs.CausingObject.ObjectType == ChangedObjectType.CoreObject)
            {
                // using the raw object
                var coreObject = ((ChangedCoreObject)eventArgs.CausingObject).RawObject;
                InvokeEventsForPlc(eventArgs, coreObject);
            }
            else if (eventArgs.CausingObject.ObjectType == ChangedObjectType.BlObject && (eventArgs.IsFailsafeClassified))
            {
                var cpuObjectId = ((ChangedBlObject)eventArgs.CausingObject).RelatedPlcId;
                // A change for a PLC with no subscriber is skipped.
                if (m_ChangedEventMap.ContainsKey(cpuObjectId))
                {
                    m_ChangedEventMap[cpuObjectId](this, eventArgs);
                }
            }
        }

        private void DispatchObjectChange(IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            var coreObject = eventArgs.ChangedRawObject;
            // A change without a raw object cannot be matched to a provider and is dropped.
            if (coreObject != null)
            {
                InvokeEventsForPlc(eventArgs, coreObject);
            }
        }

        private void InvokeEventsForPlc(IFailsafeObjectChangedEventArgs eventArgs, ICoreObject coreObject)
        {
            // ReSharper disable once AccessToModifiedClosure
            // guard evaluation since this lambda term gets consumed by linq
            var cpuProvidersCurr = m_CpuProviderMap.ToArray().Where(t => m_CpuProviderMap.Contains(t) && t.UsesObject(coreObject));
            foreach (var cpuProvider in cpuProvidersCurr)
            {
                // Every provider in the set was added together with a map entry for its CPU id, so
                // this lookup finds a handler.
                m_ChangedEventMap[cpuProvider.CpuObjectId](this, eventArgs);
            }
        }

        #region IDisposable

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The plugin only unregisters when handlers remain; if the map is already empty it
                // was unregistered when the last handler left.
                if (m_ChangedEventMap.Count != 0)
                {
                    FailsafeEventManager.UnregisterEventHandlerPlugin(this);
                }
            }
        }

        #endregion

        /// <summary>
        /// Obsolete signature method since changed object value is no longer used.
        /// Parameters are being pooled out from <see cref="IFailsafeObjectChangedEventArgs"/> and then actual <see cref="FailsafeObjectChanged" />
        /// will be called.
        /// </summary>
        /// <param name="failsafeObjectChangedEventArgs"></param>
        public void HandleObjectsChanged(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            DispatchObjectChange(failsafeObjectChangedEventArgs);
        }

        /// <summary>
        /// Single core object changes are not handled here; they arrive through the batch overload
        /// below.
        /// </summary>
        public void HandleObjectsChanged(IFailsafeCoreObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
        }

        public void HandleObjectsChanged(IFailsafeCoreObjectsChangedEventArgs failsafeCoreObjectsChangedEventArgs)
        {
            if (failsafeCoreObjectsChangedEventArgs == null)
            {
                return;
            }

            m_InEventHandling = true;

            try
            {
                var eventFilterContext = FailsafeAccessControlEventFilterFactory.GetEventFilterContext(CoreContext, FailsafeObjectFactory, Classifier);
                var eventPreFilter =  FailsafeAccessControlEventFilterFactory.GetEventPreFilter();
                var eventMainFilter = FailsafeAccessControlEventFilterFactory.GetEventMainFilter();
                var eventPostFilter = FailsafeAccessControlEventFilterFactory.GetEventPostFilter();

                /*The wording regarding isDeleted and isCreated differs in the interfaces IFailsafeObjectChangedEventArgs and  IChangedCoreObject. In the latter the
                  roles are exectly reversed as in the interface.Properties for ChangedCoreObject are retrieved by ObjectChanges.IsCreated and ObjectChanges.IsDeleted
                  but for event arguments it is ObjectChanges.IsDeleted and ObjectChanges.IsCreated.*/

                /* deletion of objects must propagate regardless of any filtering effects
                 via causality testing able to recognize that a check on IsDeleted in ObjectChanged seems to be sensible*/
                var deletedFailsafeObjects = failsafeCoreObjectsChangedEventArgs.ObjectChangeEventArgsList.Where(change => change.ObjectChanges.IsDeleted).ToList();

                /* creation of objects must be treated differently to have a chance to be propagated; first condition shows which structure is created: In test environment it was a shadow copy by CopyPasteTests*/
                var createdFailsafeObjects = failsafeCoreObjectsChangedEventArgs.ObjectChangeEventArgsList.Except(deletedFailsafeObjects)
                                    .Where(change => change.ObjectChanges.IsCreated || (eventPreFilter.Any(t => t.ApplyFilterAndMatched(eventFilterContext, change)) &&
                                                                                        !eventMainFilter.Any(t => t.IsFilterRelevant(eventFilterContext, change) && !t.Matches(eventFilterContext, change))))
                                    .Where(change => eventPostFilter.All(t => !t.IsFilterRelevant(eventFilterContext, change) || t.Matches(eventFilterContext, change)));
                var linkChanges = failsafeCoreObjectsChangedEventArgs.ObjectChangeEventArgsList.Where(change => change.ObjectChanges.IsLinksChanged);

                // When there are deleted objects inside FOB/FC, then the changes on the block are difficult to receive. For this reason the CausingObject will assigned 
                // will be the deleted objects
                deletedFailsafeObjects.ForEach(change => change.CausingObject.InitCausingObject(true));

                // after initialising the changed Objects the Ids of the deleted object can be easily be accessed 
                IList<ObjectId> deletionChangesIds = deletedFailsafeObjects.Select(deletedObject => deletedObject.ChangedRawObject.Id).ToList();

                // Only link changes on fail-safe objects with a raw object are examined; a change
                // without a raw object is dropped.
                IList<Tuple<string, string>> orphandObjectIds = FindOrphanObjectIds(
                    linkChanges.Where(change =>
                    {
                        var objectChange = change.ChangedRawObject;

                        if (objectChange == null)
                        {
                            return false;
                        }

                        return InternalUtilities.IsFailsafeObject(objectChange);
                    }
                    ), deletionChangesIds);

                // Orphan ids are handed to the providers before dispatch, so a provider can use
                // them while its handler runs, and they are cleared again right after.
                AssignOrphanIdsToCpuProvider(orphandObjectIds);

                try
                {
                    (deletedFailsafeObjects.Concat(createdFailsafeObjects)).ForEach(DispatchObjectChange);
                }
                finally
                {
                    // This runs after dispatch, even when a handler throws, so orphan ids from one
                    // batch never carry over into the next.
                    m_CpuProviderMap.ForEach(cpuProvider => cpuProvider.ClearOrphanedObjectIds());
                }
            }
            finally
            {
                // Resetting the flag in finally lets queued subscriptions run even when a filter
                // or handler throws.
                m_InEventHandling = false;
                DoSubscriptionRequests();
            }
        }

        private void AssignOrphanIdsToCpuProvider(IList<Tuple<string, string>> orphandObjectIds)
        {
            foreach (var orphandObjectIdTuple in orphandObjectIds)
            {
                // A pair whose CPU id has no subscribed provider is dropped silently.
                var cpuProvider = m_CpuProviderMap.FirstOrDefault(provider => provider.CpuObjectId.Equals(orphandObjectIdTuple.Item1));
                cpuProvider?.AddOrphanedObjectId(orphandObjectIdTuple.Item2);
            }
        }

        private static IList<Tuple<string, string>> FindOrphanObjectIds(IEnumerable<IFailsafeCoreObjectChangedEventArgs> changedFailsafeObjects, IList<ObjectId> deletionChangesIds)
        {
            var orphandObjectIds = new List<Tuple<string, string>>();

            foreach (var changedObject in changedFailsafeObjects)
            {
                var objectChangeId = changedObject.CausingObject.Id;
                foreach (var change in changedObject.ObjectChanges.GetChangedLinks())
                {
                    // A removed inverse-target link pointing to an object deleted in the same
                    // batch marks that object as an orphan of the changed object. Each pair holds
                    // the CPU id first and the orphaned object id second.
                    if (change.Relation.Id == CoreTarget.InverseTarget && change.IsRemoved)
                    {
                        var destinationID = change.LinkDestination?.Id;

                        // A link without a destination, or one pointing to an object not deleted
                        // in this batch, is ignored.
                        if (destinationID != null && deletionChangesIds.Contains(destinationID.Value))
                        {
                            orphandObjectIds.Add(new Tuple<string, string>(objectChangeId, destinationID.ToString()));
                        }
                    }
                }
            }

            return orphandObjectIds;
        }

        public void HandleObjectsChanged(IFailsafeLibraryElementChangedEventArgs failsafeObjectChangedEventArgs)
        {
            if (failsafeObjectChangedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectChangedEventArgs));
            }

            if (IsFailsafeLibraryElementChanged(failsafeObjectChangedEventArgs.Guids))
            {
                DispatchObjectChange(failsafeObjectChangedEventArgs);
            }
        }
        public void HandleObjectsChanged(IFailsafeBlockInterfaceChangedEventArgs failsafeBlockInterfaceChangedEventArgs)
        {
            if (failsafeBlockInterfaceChangedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(failsafeBlockInterfaceChangedEventArgs));
            }

            m_InEventHandling = true;

            try
            {
                // A batch that holds only delete operations is not forwarded; at least one create
                // or modify operation is needed.
                if (failsafeBlockInterfaceChangedEventArgs.BlockInterfaceChangedObject.BlockInterfaceChangeInformations.Any(t => t.OperationOfChange != ChangeOperation.Delete)) // only delete no longer needed
                {
                    var eventFilterContext = FailsafeAccessControlEventFilterFactory.GetEventFilterContext(CoreContext, FailsafeObjectFactory, Classifier);
                    var eventFilter = FailsafeAccessControlEventFilterFactory.GetEventBlockInterfaceFilter();
                    foreach (var filter in eventFilter)
                    {
                        // The first relevant filter that does not match drops the whole change;
                        // the finally block still applies queued subscriptions.
                        if (filter.IsFilterRelevant(eventFilterContext, failsafeBlockInterfaceChangedEventArgs))
                        {
                            if (!filter.Matches(eventFilterContext, failsafeBlockInterfaceChangedEventArgs))
                            {
                                return;
                            }
                        }
                    }
                    DispatchObjectChange(failsafeBlockInterfaceChangedEventArgs);
                }
            }
            finally
            {
                m_InEventHandling = false;
                DoSubscriptionRequests();
            }
        }
        public void HandleObjectsChanged(IFailsafeNvtChangedEventArgs failsafeNvtChangedEventArgs)
        { }

        private bool IsFailsafeLibraryElementChanged(IEnumerable<Guid> modifiedGuids)
        {
            // The fixed set is checked first; a guid outside it is then passed to the library
            // lookup as a string.
            return modifiedGuids.Any(t => m_SafetyLibGuids.Contains(t)) ||
                   modifiedGuids.Any(t => LibraryKnowHow.IsTypeGuidSpecifyingFailsafeLibraryElement(t.ToString()));
        }
    }
}
