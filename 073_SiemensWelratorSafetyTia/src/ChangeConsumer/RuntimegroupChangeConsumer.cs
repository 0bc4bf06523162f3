/*
 * Tracks the runtime groups of the working context and keeps, for each group, its
 * link-notification subscriptions, an optional main safety ident container and a processing-block
 * change provider. On attach, when subscriptions are needed, it loads the runtime-group objects,
 * subscribes to group creation and deletion, and initialises each group found. Later creation and
 * deletion notifications add or tear down single entries. Link changes on a group arrive in
 * OnWriteMainSafetyChanged, which creates the container on the first added main safety link and
 * points it at the new destination. A separate per-caller reference count decides whether a
 * caller's mark may be removed, and detaching releases every subscription and clears the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Classifier;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.Utilities;

namespace Siemens.Welrator.Safety.Tia.ChangeConsumer
{
    /// <summary>
    /// DLC to provide runtimegroup information.
    /// </summary>
    internal sealed partial class RuntimegroupChangeConsumer : ChangeConsumerBase, IServiceProvider, IRuntimegroupChangeConsumer, ICallerReferenceCount
    {
        /// <summary>
        /// Per-group state: the two notification ids are needed both to pick this group's changes
        /// out of a notification and to unsubscribe later; the container stays null until the group
        /// has a main safety link.
        /// </summary>
        private class RuntimegroupData
        {
            public NotificationId WriteNotificationId { get; set; }

            public NotificationId UpdateBlNotificationId { get; set; }

            [CanBeNull]
            public MainSafetyIdentContainer MainSafetyIdentContainer { get; set; }

            [CanBeNull]
            public IProcessingBlockRelevantDataChangeProvider ProcessingBlockRelevantDataChangeProvider { get; set; }
        }

        /// <summary>
        /// Null until first use through RuntimegroupDatas; UnsubscribeAll reads the field directly
        /// so detaching does not create an empty dictionary. Keys are factory-created group
        /// wrappers, so lookups by object id go through Key.Id.
        /// </summary>
        private IDictionary<IFRuntimegroup, RuntimegroupData> m_RtgRelatedMainSafetyData;

        private IDictionary<IFRuntimegroup, RuntimegroupData> RuntimegroupDatas => m_RtgRelatedMainSafetyData ?? (m_RtgRelatedMainSafetyData = new Dictionary<IFRuntimegroup, RuntimegroupData>());

        /// <summary>
        /// Filled in InitRuntimegroupStrategy and disposed in UnsubscribeAll.
        /// </summary>
        private ICoreObjectCollection m_DynamicRuntimegroupCollection;

        /// <summary>
        /// Set to null on detach, so the next use through CallerRefCount starts with no counts.
        /// </summary>
        private IDictionary<ObjectId, int> m_CallerRefCount;

        private IDictionary<ObjectId, int> CallerRefCount => m_CallerRefCount ?? (m_CallerRefCount = new Dictionary<ObjectId, int>());

        /// <summary>
        /// Ids of the create/delete subscriptions; OnRuntimegroupCreateDeleted reads changed
        /// objects under the id that matches the incoming notification type, and
        /// UnsubscribeCreateDeleteRuntimegroupEvent releases both.
        /// </summary>
        private NotificationId m_NotificationRuntimegroupWrite;

        private NotificationId m_NotificationRuntimegroupUpdateBl;

        [NotNull]
        private IIdentManagerProgramXRef IdentManagerProgramXRef
        {
            // Loaded from the DLC manager on every access rather than kept in a field.
            get { return (IIdentManagerProgramXRef)WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.ProgramXRefService"); }
        }

        private RuntimegroupChangeConsumer()
        {
        }

        /// <summary>
        /// Returns null for every requested service type.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }

        /// <summary>
        /// Null when the group is not tracked or its entry has no provider.
        /// </summary>
        public IProcessingBlockRelevantDataChangeProvider GetProcessingBlockRelevantDataChangeProviderFor(IFRuntimegroup runtimegroup)
        {
            if (RuntimegroupDatas.TryGetValue(runtimegroup, out var runtimegroupData))
                return runtimegroupData.ProcessingBlockRelevantDataChangeProvider;

            return null;
        }
        
        /// <summary>
        /// Returns 0 both for an untracked group and for a tracked group that has no main safety
        /// link yet.
        /// </summary>
        public int GetMainSafetyCallerCount(IFRuntimegroup coreRuntimegroup)
        {
            if (RuntimegroupDatas.TryGetValue(coreRuntimegroup, out var runtimegroupData) && runtimegroupData.MainSafetyIdentContainer != null)
            {
                return runtimegroupData.MainSafetyIdentContainer.GetMainSafetyCallerCount();
            }

            return 0;
        }

        /// <summary>
        /// Returns a new empty list instead of null, so callers can always enumerate the result.
        /// </summary>
        public IEnumerable<ICoreObject> GetMainSafetyCallers(IFRuntimegroup runtimegroup)
        {
            if (RuntimegroupDatas.TryGetValue(runtimegroup, out var runtimegroupData) && runtimegroupData.MainSafetyIdentContainer != null)
                return runtimegroupData.MainSafetyIdentContainer.GetMainSafetyCallers();

            return new List<ICoreObject>();
        }

        /// <summary>
        /// Has an effect only when the group is tracked and already has a container; otherwise the
        /// call does nothing.
        /// </summary>
        public void RegisterNotifications(IFRuntimegroup runtimegroup, EventHandler<CallStructureEventArgs> subscriber)
        {
            if (RuntimegroupDatas.TryGetValue(runtimegroup, out var runtimegroupData))
            {
                runtimegroupData.MainSafetyIdentContainer?.RegisterNotifications(subscriber);
            }
        }

        /// <summary>
        /// Mirrors RegisterNotifications: untracked groups and groups without a container are
        /// ignored.
        /// </summary>
        public void UnregisterNotifications(IFRuntimegroup fRuntimegroup, EventHandler<CallStructureEventArgs> subscriber)
        {
            if (RuntimegroupDatas.TryGetValue(fRuntimegroup, out var runtimegroupData))
            {
                runtimegroupData.MainSafetyIdentContainer?.UnregisterNotifications(subscriber);
            }
        }

        /// <summary>
        /// The first call for a caller adds it with 1 and returns 1; a second call returns 2.
        /// </summary>
        public int IncrementRefCountFor(ObjectId caller)
        {
            if (CallerRefCount.ContainsKey(caller))
                CallerRefCount[caller]++;
            else
                CallerRefCount.Add(caller, 1);
            return CallerRefCount[caller];
        }

        /// <summary>
        /// Only known callers are decremented and the entry is never removed, so a count can reach
        /// 0 or go negative; an unknown caller is not added and yields -1.
        /// </summary>
        public int DecrementRefCountFor(ObjectId caller)
        {
            if (CallerRefCount.ContainsKey(caller))
                CallerRefCount[caller]--;
            return GetReferenceCountFor(caller);
        }

        /// <summary>
        /// -1 marks a caller that was never counted, which differs from a known caller whose count
        /// has dropped to 0.
        /// </summary>
        public int GetReferenceCountFor(ObjectId caller)
        {
            var retVal = -1;
            if (CallerRefCount.ContainsKey(caller))
                retVal = CallerRefCount[caller];
            return retVal;
        }

        /// <summary>
        /// True for unknown callers (-1) and for counts at or below zero; for example one increment
        /// followed by one decrement leaves 0, so removal is allowed.
        /// </summary>
        public bool CanRemoveMarkFor(ObjectId caller)
        {
            return GetReferenceCountFor(caller) <= 0;
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            // Registered before InitRuntimegroupStrategy because each group's provider is built
            // with Resolve<ICommandProcessor>().
            Register<ICommandProcessor>(Dlcs.CommandProcessor);

            // OnPreDetach uses the same check before unsubscribing.
            if (NeedToSubscribe && IsNotificationServiceAvailable)
            {
                InitRuntimegroupStrategy();
            }
        }

        protected override void OnPreDetach()
        {
            if (NeedToSubscribe && IsNotificationServiceAvailable)
            {
                UnsubscribeAll();
            }
        }
        

        /// <summary>
        /// Both subscriptions watch the same group object with the same change mask and handler;
        /// the returned data has neither container nor provider yet.
        /// </summary>
        private RuntimegroupData SubscribeLinkNotifications(ICoreObject runtimeGroupCore, INotificationService notificationService)
        {
            return new RuntimegroupData
            {
                WriteNotificationId = notificationService.SubscribeNotification(NotificationType.Write, (ModelChangeTypes)60, runtimeGroupCore, OnWriteMainSafetyChanged),

                UpdateBlNotificationId = notificationService.SubscribeNotification(NotificationType.UpdateBL, (ModelChangeTypes)60, runtimeGroupCore, OnWriteMainSafetyChanged)
            };
        }

        /// <summary>
        /// The link changes of a group (its two subscriptions of SubscribeLinkNotifications): a main safety link added
        /// makes its destination the group's main safety block; a change delivered as UpdateBL is an undo/redo.
        /// </summary>
        private void OnWriteMainSafetyChanged(NotificationType notificationType, ModelChangeTypes changeType, IModelChanges modelChanges)
        {
            // Continues only when every bit of at least one of the three link-related flags is set
            // in changeType.
            if (!IncludesAnyChange(changeType, new[] { ModelChangeTypes.LinksChanged, ModelChangeTypes.LinkSequenceChanged, ModelChangeTypes.FixedIndexLinksPositionChanged }))
                return;

            // Walks a snapshot of the entries; for each, only objects reported under that entry's
            // own subscription id and equal to its own group id are handled.
            foreach (var runtimegroupData in RuntimegroupDatas.ToArray())
            {
                // An UpdateBL notification carries its changes under the UpdateBL subscription, a
                // write notification under the write subscription.
                var notificationId = notificationType == NotificationType.UpdateBL ? runtimegroupData.Value.UpdateBlNotificationId : runtimegroupData.Value.WriteNotificationId;
                foreach (var changedObjectId in modelChanges.GetChangedObjects(notificationId).Where(id => id == runtimegroupData.Key.Id))
                {
                    // The container is copied to a local so HandleRuntimegroupLinkChanges can
                    // create it through ref; the result is written back to the entry after the
                    // links are processed.
                    var identContainer = runtimegroupData.Value.MainSafetyIdentContainer;
                    // Only links whose relation is the main safety relation count; links with a
                    // null relation are skipped.
                    foreach (var link in modelChanges.GetObjectChanges(changedObjectId).GetChangedLinks().Where(t => t.Relation != null && t.Relation.Id == RuntimegroupInfo.RuntimegroupInfoToMainSafety))
                    {
                        HandleRuntimegroupLinkChanges(runtimegroupData.Key, notificationType, link, ref identContainer);
                    }
                    runtimegroupData.Value.MainSafetyIdentContainer = identContainer;
                }
            }
        }

        /// <summary>
        /// False for an empty list of expected flags.
        /// </summary>
        private static bool IncludesAnyChange(ModelChangeTypes changeType, IEnumerable<ModelChangeTypes> expectedChangeType)
        {
            return expectedChangeType.Any(t => IncludesChange(changeType, t));
        }

        private static bool IncludesChange(ModelChangeTypes changeType, ModelChangeTypes expectedChangeType)
        {
            // Every bit of the expected value must be present: changeType LinksChanged |
            // SubObjectCreated includes LinksChanged, while an expected value made of two flags
            // needs both.
            return (changeType & expectedChangeType) == expectedChangeType;
        }

        /// <summary>
        /// Only an added link to a destination that exists and is neither deleting nor deleted is
        /// acted on, so removed links leave the container as it is. The container is created on the
        /// first such link, and an UpdateBL notification is passed to ChangeMainSafety as
        /// undo/redo.
        /// </summary>
        private void HandleRuntimegroupLinkChanges(IFObject rtgCoreId, NotificationType notificationType, ILinkChange link, ref MainSafetyIdentContainer identContainer)
        {
            if (link.IsAdded && link.LinkDestination != null && !link.LinkDestination.IsDeleting && !link.LinkDestination.IsDeleted)
            {
                if(identContainer == null)
                    identContainer = new MainSafetyIdentContainer(FailsafeObjectFactory, rtgCoreId, CoreContext, IdentManagerProgramXRef, this);
                identContainer.ChangeMainSafety(link.LinkDestination, notificationType == NotificationType.UpdateBL);
            }
        }

        /// <summary>
        /// Per-group subscriptions, containers and providers are released first, then the map is
        /// cleared, then the create/delete subscriptions, the object collection and the reference
        /// counts go.
        /// </summary>
        private void UnsubscribeAll()
        {
            if (m_RtgRelatedMainSafetyData != null)
            {
                foreach (var runtimegroupData in m_RtgRelatedMainSafetyData.Values)
                {
                    UnsubscribeRuntimegroupObject(runtimegroupData);
                }

                // Cleared only after the loop so the dictionary is not changed while its values
                // are enumerated.
                m_RtgRelatedMainSafetyData.Clear();
            }

            UnsubscribeCreateDeleteRuntimegroupEvent();
            m_DynamicRuntimegroupCollection?.Dispose();
            m_CallerRefCount?.Clear();
            m_CallerRefCount = null;
        }

        private void InitRuntimegroupStrategy()
        {
            // Add runtimegroup link notifications
            m_DynamicRuntimegroupCollection = CommonUtilities.GetAllCoreObjectsOfType(RuntimegroupInfo.TypeId, WorkingContext, false, CollectionFlag.DirectAccessible);
            
            // Creation and deletion are subscribed before the existing groups are initialised.
            SubscribeCreateDeleteRuntimegroupEvent();

            foreach (ICoreObject rtg in m_DynamicRuntimegroupCollection)
            {
                // Each group gets its link subscriptions, a container if a main safety link
                // already exists, and a provider.
                InitRuntimegroupObject(rtg, true);
            }
        }

        /// <summary>
        /// Both notification types use the same flags, are filtered by the runtime-group type id,
        /// and share one handler that tells them apart.
        /// </summary>
        private void SubscribeCreateDeleteRuntimegroupEvent()
        {
            if (IsNotificationServiceAvailable)
            {
                var notificationService = GetNotificationService();
                m_NotificationRuntimegroupWrite = notificationService.SubscribeNotification(NotificationType.Write, ModelChangeTypes.SubObjectCreated | ModelChangeTypes.SubObjectDeleted, RuntimegroupInfo.TypeId, OnRuntimegroupCreateDeleted);
                m_NotificationRuntimegroupUpdateBl = notificationService.SubscribeNotification(NotificationType.UpdateBL, ModelChangeTypes.SubObjectCreated | ModelChangeTypes.SubObjectDeleted, RuntimegroupInfo.TypeId, OnRuntimegroupCreateDeleted);
            }
        }

        /// <summary>
        /// Releases the ids stored by SubscribeCreateDeleteRuntimegroupEvent.
        /// </summary>
        private void UnsubscribeCreateDeleteRuntimegroupEvent()
        {
            if (IsNotificationServiceAvailable)
            {
                var notificationService = GetNotificationService();
                notificationService.UnsubscribeNotification(m_NotificationRuntimegroupWrite);
                notificationService.UnsubscribeNotification(m_NotificationRuntimegroupUpdateBl);
            }
        }

        /// <summary>
        /// An UpdateBL notification is treated as undo/redo and read under the UpdateBL
        /// subscription id; otherwise the write id is used.
        /// </summary>
        private void OnRuntimegroupCreateDeleted(NotificationType notificationType, ModelChangeTypes changeType, IModelChanges modelChanges)
        {
            var notificationType2Use = m_NotificationRuntimegroupWrite;
            var isUndoRedo = false;
            if (notificationType == NotificationType.UpdateBL)
            {
                isUndoRedo = true;
                notificationType2Use = m_NotificationRuntimegroupUpdateBl;
            }

            foreach (var changedObjectId in modelChanges.GetChangedObjects(notificationType2Use))
            {
                var objectChanges = modelChanges.GetObjectChanges(changedObjectId);
                // Deletion is checked before creation, so an object reported as both is handled as
                // deleted.
                if (objectChanges.IsDeleted)
                {
                    // For each tracked entry with the deleted id, the container is told first,
                    // then the subscriptions and owned objects are released, then the entry is
                    // removed; iterating an array allows the removal.
                    foreach (var deletedRtgChange in FindDeletedRuntimeGroupDatas(changedObjectId))
                    {
                        deletedRtgChange.Value.MainSafetyIdentContainer?.RuntimegroupDeleted(isUndoRedo);
                        UnsubscribeRuntimegroupObject(deletedRtgChange.Value);
                        RuntimegroupDatas.Remove(deletedRtgChange.Key);
                    }
                }
                else if (objectChanges.IsCreated)
                {
                    // The created group is looked up by id and gets a fresh entry through
                    // InitRuntimegroupObject.
                    var coreRtg = CoreContext.LookupInstance(changedObjectId);
                    InitRuntimegroupObject(coreRtg, isUndoRedo);
                }
            }
        }

        /// <summary>
        /// Returns an array so the caller can remove entries from the dictionary while looping; it
        /// may hold zero or more matches.
        /// </summary>
        private KeyValuePair<IFRuntimegroup, RuntimegroupData>[] FindDeletedRuntimeGroupDatas(ObjectId runtimegroupId)
        {
            return RuntimegroupDatas.Where(t => t.Key.Id == runtimegroupId).ToArray();
        }

        /// <summary>
        /// Steps run in order: subscribe, wrap the core object, create a container when a main
        /// safety link exists, create the provider, then store the entry, replacing any entry whose
        /// key compares equal.
        /// </summary>
        private void InitRuntimegroupObject(ICoreObject runtimeGroupCore, bool isUndoRedo)
        {
            var notificationService = GetNotificationService();
            var runtimegroupData = SubscribeLinkNotifications(runtimeGroupCore, notificationService);
            var runtimeGroup = FailsafeObjectFactory.Create<IFRuntimegroup>(runtimeGroupCore);

            // Without a stored link the container stays null until a later link-add notification
            // creates it.
            var linkedObject = runtimeGroupCore.GetLinkedObject(RuntimegroupInfo.RuntimegroupInfoToMainSafety);
            if (linkedObject != null)
            {
                runtimegroupData.MainSafetyIdentContainer = new MainSafetyIdentContainer(FailsafeObjectFactory, runtimeGroup, CoreContext, IdentManagerProgramXRef, this);
                runtimegroupData.MainSafetyIdentContainer.ChangeMainSafety(linkedObject, isUndoRedo);
            }
            runtimegroupData.ProcessingBlockRelevantDataChangeProvider = new ProcessingBlockRelevantDataChangeProvider(runtimeGroup, notificationService, FailsafeObjectFactory, Resolve<ICoreContext>(), Resolve<ICommandProcessor>());
            RuntimegroupDatas[runtimeGroup] = runtimegroupData;
        }

        /// <summary>
        /// Releases both link subscriptions and disposes the container and provider, setting them
        /// to null so a later call does not dispose them again.
        /// </summary>
        private void UnsubscribeRuntimegroupObject(RuntimegroupData runtimegroupData)
        {
            GetNotificationService().UnsubscribeNotification(runtimegroupData.WriteNotificationId);
            GetNotificationService().UnsubscribeNotification(runtimegroupData.UpdateBlNotificationId);

            if (runtimegroupData.MainSafetyIdentContainer != null)
            {
                runtimegroupData.MainSafetyIdentContainer.Dispose();
                runtimegroupData.MainSafetyIdentContainer = null;
            }

            runtimegroupData.ProcessingBlockRelevantDataChangeProvider?.Dispose();
            runtimegroupData.ProcessingBlockRelevantDataChangeProvider = null;
        }
    }
}
