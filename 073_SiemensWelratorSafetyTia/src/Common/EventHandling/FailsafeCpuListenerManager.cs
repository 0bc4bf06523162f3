/*
 * Tracks the failsafe CPUs of the open project and connects the failsafe event system to each of
 * them. StartListening subscribes to an engine event raised when a changeable controller target is
 * initialized on project open. It also subscribes to two model-change notifications: created or
 * deleted FailsafeInfo objects after a model update, and created or deleted S7ControllerTargetData
 * during the business-logic update. Each candidate CPU goes through StartListeningToCpu, which
 * registers the shared event source plugins once, then the startup-change listeners and the CPU's
 * own plugins, and records the CPU under its FailsafeInfo id. StopListeningToCpu undoes these
 * steps, and the id-to-CPU map decides which later deletions and re-creations are acted on and
 * what Dispose releases.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Events;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interfaces;
    using Siemens.Welrator.Safety.Model;

    /// <summary>
    /// Observes all CPUs, which defines a failsafe area. If a failsafe CPU is added or removed,
    /// the listeners and event source plugins for it are registered or unregistered.
    /// </summary>
    internal class FailsafeCpuListenerManager : IFailsafeCpuListenerManager, IDisposable
    {
        /// <summary>
        /// Subscription handles returned by the notification service; UnsubscribeEvents compares
        /// them with NotificationId.InvalidId and resets them to it, so unsubscribing a second time
        /// does nothing.
        /// </summary>
        private NotificationId m_NotificationIdCreateDeleteFailsafeInfo;
        private NotificationId m_NotificationIdCreateDeleteCpuOnUpdateBl;

        /// <summary>
        /// Key is the FailsafeInfo object id and value the controller target linked to it; an entry
        /// exists only for a CPU currently listened to, so a deleted FailsafeInfo that is not in
        /// this map is ignored.
        /// </summary>
        private readonly IDictionary<ObjectId, ICoreObject> m_FailsafeInfos2Cpu = new Dictionary<ObjectId, ICoreObject>();

        /// <summary>
        /// Per-CPU event source plugins registered with the failsafe event manager, kept so exactly
        /// these can be unregistered later; a CPU that already has an entry is not initialized a
        /// second time.
        /// </summary>
        private IDictionary<ICoreObject, IList<IFailsafePlcSpecificEventSourcePlugin>> m_PlcSpecificEventSourcePlugins =
            new Dictionary<ICoreObject, IList<IFailsafePlcSpecificEventSourcePlugin>>();

        /// <summary>
        /// Set once the CPU-independent event source plugins are registered; StopListening and
        /// Dispose never reset it.
        /// </summary>
        private bool m_FailsafeEventManagerInitialized = false;

        private IClassifier FailsafeClassifier { get; }

        /// <summary>
        /// Resolved from the core context on every access and may be null, so each use is guarded.
        /// </summary>
        private INotificationService NotificationService =>
            ((IServiceProvider)CoreContext).GetService(typeof(INotificationService)) as INotificationService;

        /// <summary>
        /// CoreContext
        /// </summary>
        private ICoreContext CoreContext { get; }

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        private IEventHandlingFactory EventHandlingFactory { get; }

        private IFEngine FEngine { get; }

        /// <summary>
        /// C'tor for <see cref="FailsafeCpuListenerManager"/>.
        /// </summary>
        /// <param name="classifier"><see cref="IClassifier"/></param>
        /// <param name="coreContext"><see cref="ICoreContext"/></param>
        /// <param name="failsafeObjectFactory"><see cref="IFailsafeObjectFactory"/></param>
        /// <param name="fEngine"><see cref="IFEngine"/></param>
        /// <param name="eventHandlingFactory"><see cref="IEventHandlingFactory"/></param>
        public FailsafeCpuListenerManager(
            IClassifier classifier,
            ICoreContext coreContext,
            IFailsafeObjectFactory failsafeObjectFactory,
            IFEngine fEngine,
            IEventHandlingFactory eventHandlingFactory)
        {
            // A null fEngine is accepted; the project-open subscription is then skipped.
            if (classifier == null)
            {
                throw new ArgumentNullException(nameof(classifier));
            }

            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }

            if (eventHandlingFactory == null)
            {
                throw new ArgumentNullException(nameof(eventHandlingFactory));
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            FailsafeClassifier = classifier;
            CoreContext = coreContext;
            EventHandlingFactory = eventHandlingFactory;

            FailsafeObjectFactory = failsafeObjectFactory;

            FEngine = fEngine;
        }

        /// <summary>
        /// Starts the observation of CPU's.
        /// </summary>
        public void StartListening()
        {
            SubscribeEvents();
        }

        /// <summary>
        /// Stops the listening to any CPU.
        /// </summary>
        public void StopListening()
        {
            UnsubscribeEvents();
        }

        private void SubscribeEvents()
        {
            SubscribeCpuLoadedOnProjectOpenEvent();

            // Without a notification service only the project-open path is active and both handles
            // are left unchanged.
            if (this.NotificationService != null)
            {
                // FailsafeInfos can be removed when F-CPU was deleted and added when F-CPU was inserted
                m_NotificationIdCreateDeleteFailsafeInfo = this.NotificationService
                    .SubscribeNotification(
                        NotificationType.PostModelUpdate,
                        ModelChangeTypes.CreatedObject | ModelChangeTypes.DeletedObject,
                        FailsafeInfo.TypeId,
                        this.OnFailsafeInfoCreatedDeleted);

                // Reports controller targets created or deleted during the business-logic update;
                // OnCpuCreatedDeletedUpdateBl acts only on creations of CPUs that are already
                // tracked.
                m_NotificationIdCreateDeleteCpuOnUpdateBl = this.NotificationService
                    .SubscribeNotification(
                        NotificationType.BlModelUpdate,
                        ModelChangeTypes.CreatedObject | ModelChangeTypes.DeletedObject,
                        S7ControllerTargetData.TypeId,
                        this.OnCpuCreatedDeletedUpdateBl);
            }
        }

        private void UnsubscribeEvents()
        {
            UnsubscribeCpuLoadedOnProjectOpenEvent();

            if (m_NotificationIdCreateDeleteFailsafeInfo != NotificationId.InvalidId)
            {
                this.NotificationService?.UnsubscribeNotification(m_NotificationIdCreateDeleteFailsafeInfo);
                m_NotificationIdCreateDeleteFailsafeInfo = NotificationId.InvalidId;
            }

            if (m_NotificationIdCreateDeleteCpuOnUpdateBl != NotificationId.InvalidId)
            {
                this.NotificationService?.UnsubscribeNotification(m_NotificationIdCreateDeleteCpuOnUpdateBl);
                m_NotificationIdCreateDeleteCpuOnUpdateBl = NotificationId.InvalidId;
            }
        }

        /// <summary>
        /// A deleted FailsafeInfo stops listening to the CPU it was mapped to; a created one starts
        /// listening on the object returned by GetTarget unless its id is already mapped.
        /// </summary>
        private void OnFailsafeInfoCreatedDeleted(
            NotificationType notificationType,
            ModelChangeTypes changeType,
            IModelChanges modelChanges)
        {
            // handling of creating/deleting f&s cpu
            foreach (var changedObjectId in modelChanges.GetChangedObjects(m_NotificationIdCreateDeleteFailsafeInfo))
            {
                var objectChanges = modelChanges.GetObjectChanges(changedObjectId);

                if (objectChanges.IsDeleted && this.m_FailsafeInfos2Cpu.ContainsKey(changedObjectId))
                {
                    this.StopListeningToCpu(this.m_FailsafeInfos2Cpu[changedObjectId]);
                }

                if (objectChanges.IsCreated)
                {
                    // The created object is the FailsafeInfo itself; StartListeningToCpu still
                    // rejects targets that are not failsafe or that are master copies.
                    var coreObject = this.CoreContext.LookupInstance(changedObjectId);

                    // is it already known
                    if (this.m_FailsafeInfos2Cpu.ContainsKey(coreObject.Id))
                    {
                        continue;
                    }

                    var controllerTarget = coreObject.GetTarget();
                    StartListeningToCpu(controllerTarget);
                }
            }
        }

        /// <summary>
        /// A controller target reported as created while already tracked is re-registered: stopping
        /// first releases its plugins, listeners and map entry, so starting again builds them fresh
        /// for the looked-up instance. Deletions and untracked CPUs are not acted on here.
        /// </summary>
        private void OnCpuCreatedDeletedUpdateBl(
            NotificationType notificationType,
            ModelChangeTypes changeType,
            IModelChanges modelChanges)
        {
            foreach (var controllerId in modelChanges.GetChangedObjects(this.m_NotificationIdCreateDeleteCpuOnUpdateBl))
            {
                var objectChanges = modelChanges.GetObjectChanges(controllerId);

                if (objectChanges.IsCreated && this.m_FailsafeInfos2Cpu.Values.Any(t => t.Id == controllerId))
                {
                    var controllerTarget = this.CoreContext.LookupInstance(controllerId);
                    this.StopListeningToCpu(controllerTarget);
                    this.StartListeningToCpu(controllerTarget);
                }
            }
        }

        /// <summary>
        /// Engine callback for each changeable controller target initialized on project open; all
        /// filtering is left to StartListeningToCpu.
        /// </summary>
        private void FCpuLoadedOnOpenProject(object sender, CoreObjectEventArgs e)
        {
            StartListeningToCpu(e.Object);
        }

        /// <summary>
        /// Only failsafe CPUs outside master copy environments are accepted. The shared manager
        /// setup runs first, then the listeners and per-CPU plugins, and the map entry is written
        /// last under the linked FailsafeInfo id, overwriting any earlier entry for that id. A
        /// second call for the same CPU calls RegisterProgramChangedEvents again but skips the
        /// per-CPU plugins.
        /// </summary>
        internal void StartListeningToCpu(ICoreObject controllerTarget)
        {
            // handling of PLCs which have ownership of failsafe, AS controllers and UR3000 are not relevant in this approach
            if (IsFailsafe(controllerTarget) && !IsMasterCopy(controllerTarget))
            {
                InitializeFailsafeEventManager();

                RegisterListener(controllerTarget);
                InitializePlcSpecificPlugins(controllerTarget);

                var failsafeInfo = controllerTarget.GetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo);
                m_FailsafeInfos2Cpu[failsafeInfo.Id] = controllerTarget;
            }
        }

        /// <summary>
        /// True when the object's context is a master copy environment, so library copies of a CPU
        /// are never listened to.
        /// </summary>
        private bool IsMasterCopy(ICoreObject coreObject)
        {
            return coreObject.Context.EnvironmentType == EnvironmentType.MasterCopy;
        }

        /// <summary>
        /// Reverse order of StartListeningToCpu: plugins are unregistered before listeners. The map
        /// entry is found by value because the caller only knows the CPU, not its FailsafeInfo id.
        /// </summary>
        private void StopListeningToCpu(ICoreObject controllerTarget)
        {
            UninitializePlcSpecificPlugins(controllerTarget);
            UnregisterListener(controllerTarget);

            var entryToRemove = m_FailsafeInfos2Cpu.FirstOrDefault(pair => pair.Value.Equals(controllerTarget));
            m_FailsafeInfos2Cpu.Remove(entryToRemove);
        }

        /// <summary>
        /// Wraps the controller target as IFCpu for every startup-change listener;
        /// UnregisterListener passes only the target's id and persistence id as strings, so these
        /// must identify the same CPU.
        /// </summary>
        private void RegisterListener(ICoreObject controllerTarget)
        {
            var fCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            EventHandlingFactory.GetAllFailsafeStartupChangeListeners().ForEach(f =>
                f.RegisterProgramChangedEvents(fCpu));
        }

        private void UnregisterListener(ICoreObject controllerTarget)
        {
            EventHandlingFactory.GetAllFailsafeStartupChangeListeners().ForEach(f =>
                f.UnregisterProgramChangedEvents(controllerTarget.Id.ToString(), controllerTarget.Persistence.Id.ToString()));
        }

        /// <summary>
        /// Failsafe only when the classifier places the target in the failsafe domain; every other
        /// classifier result is rejected.
        /// </summary>
        private bool IsFailsafe(ICoreObject controllerTarget)
        {
            return FailsafeClassifier != null && FailsafeClassifier.IsInDomain(controllerTarget) == ClassifierResult.Failsafe;
        }

        #region EventManagement

        private void SubscribeCpuLoadedOnProjectOpenEvent()
        {
            if (FEngine != null)
            {
                FEngine.AnyChangeableControllerTargetInitialized += FCpuLoadedOnOpenProject;
            }
        }

        private void UnsubscribeCpuLoadedOnProjectOpenEvent()
        {
            if (FEngine != null)
            {
                FEngine.AnyChangeableControllerTargetInitialized -= FCpuLoadedOnOpenProject;
            }
        }

        /// <summary>
        /// Registers the general event source plugins with the shared event manager once per
        /// instance, on the first accepted CPU; later CPUs only add their own plugins.
        /// </summary>
        private void InitializeFailsafeEventManager()
        {
            if (!m_FailsafeEventManagerInitialized)
            {
                var eventManager = EventHandlingFactory.GetFailsafeEventManager();
                EventHandlingFactory.GetEventSourcePlugins().ForEach(t => eventManager.RegisterEventSourcePlugin(t));
                m_FailsafeEventManagerInitialized = true;
            }
        }

        /// <summary>
        /// The list and map entry are created before the factory is asked, so a CPU whose factory
        /// yields no plugins still counts as initialized. Each plugin is registered with the
        /// manager, which ignores a plugin whose unique identifier it already holds.
        /// </summary>
        private void InitializePlcSpecificPlugins(ICoreObject controllerTarget)
        {
            if (!m_PlcSpecificEventSourcePlugins.TryGetValue(controllerTarget, out var eventSourcePlugins))
            {
                eventSourcePlugins = new List<IFailsafePlcSpecificEventSourcePlugin>();
                m_PlcSpecificEventSourcePlugins.Add(controllerTarget, eventSourcePlugins);

                var eventManager = EventHandlingFactory.GetFailsafeEventManager();
                foreach (var eventSourcePlugin in EventHandlingFactory.GetPlcSpecificFailsafeEventSourcePlugins(controllerTarget))
                {
                    eventSourcePlugins.Add(eventSourcePlugin);
                    eventManager.RegisterEventSourcePlugin(eventSourcePlugin);
                }
            }
        }

        /// <summary>
        /// Unregisters only the plugins recorded for this CPU and drops its entry; for an untracked
        /// CPU nothing is unregistered.
        /// </summary>
        private void UninitializePlcSpecificPlugins(ICoreObject controllerTarget)
        {
            var eventManager = EventHandlingFactory.GetFailsafeEventManager();

            if (m_PlcSpecificEventSourcePlugins.TryGetValue(controllerTarget, out var eventSourcePlugins))
            {
                eventSourcePlugins.ForEach(t => eventManager.UnregisterEventSourcePlugin(t));
                m_PlcSpecificEventSourcePlugins.Remove(controllerTarget);
            }
        }

        /// <summary>
        /// Unregisters every event source the manager still holds, including the shared ones added
        /// by InitializeFailsafeEventManager.
        /// </summary>
        private void CleanupFailsafeEventManager()
        {
            this.EventHandlingFactory.GetFailsafeEventManager().CleanupEventSources();
        }

        #endregion EventManagement

        #region Dispose

        /// <summary>
        /// Disposes resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Unsubscribing comes first so no notification can start a CPU while tracked CPUs are
        /// released. The values are copied with ToList because StopListeningToCpu removes entries
        /// from the map being enumerated.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnsubscribeEvents();
                foreach (var tmp in m_FailsafeInfos2Cpu.Values.ToList())
                {
                    StopListeningToCpu(tmp);
                }

                CleanupFailsafeEventManager();
            }
        }

        #endregion Dispose
    }
}
