/*
 * Tracks whether a target object should be read-only because its PLC target is online, and raises
 * StateChanged when that changes. GetOrCreateInstance keeps one instance per offline target in a
 * per-thread dictionary of weak references, reusing live entries and dropping dead ones. It
 * returns a do-nothing object that is never read-only when there is no working context, during
 * library generation, or when no offline target or online-state provider is found. An instance
 * registers an observer with the provider only while StateChanged has subscribers. The observer's
 * callback compares the current read-only value with the last one seen and raises the event only
 * on a difference. Closing a working context clears the calling thread's cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using OnlineStates = Siemens.Automation.DomainServices.OnlineTreeService.TargetDetailedOnlineState;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Encapsulated handling for dynamically readonly property
    /// </summary>
    internal sealed class PropertyAdapterDynamicReadOnlyState : IDynamicReadOnlyState
    {
        /// <summary>
        /// Gets or creates the instance.
        /// </summary>
        /// <param name="targetCoreObject">The target core object.</param>
        /// <returns></returns>
        public static IDynamicReadOnlyState GetOrCreateInstance(ICoreObject targetCoreObject)
        {
            // The field is ThreadStatic, so each thread gets its own dictionary, created here on
            // first use with capacity 10.
            IDictionary<ICoreObject, WeakReference<IDynamicReadOnlyState>> instancesToUse = s_ActiveInstances ?? (s_ActiveInstances = new Dictionary<ICoreObject, WeakReference<IDynamicReadOnlyState>>(10));
            return GetOrCreateInstance(instancesToUse, targetCoreObject);
        }

        private static IDynamicReadOnlyState GetOrCreateInstance(IDictionary<ICoreObject, WeakReference<IDynamicReadOnlyState>> activeInstancesToUse, ICoreObject targetCoreObject)
        {
            // A null target gives a null working context, which leads to the do-nothing instance.
            IWorkingContext workingContext = targetCoreObject?.GetWorkingContext();

            if (workingContext == null || Siemens.Welrator.Lang.Toolbox.ApplicationContext.ApplicationContext<PlcLibraryGeneration>.IsRunning)
            {
                return new PropertyAdapterDynamicReadOnlyStateNull();
            }

            WeakReference<IDynamicReadOnlyState> weakRefState;
            IDynamicReadOnlyState state;
            // First checks under the given object itself, which matches when that object was
            // stored earlier as an offline target.
            if (activeInstancesToUse.TryGetValue(targetCoreObject, out weakRefState))
            {
                if (weakRefState.TryGetTarget(out state))
                {
                    return state;
                }
                else
                {
                    // A collected instance's entry is removed so a new one can later be added
                    // under the same key without a duplicate-key exception.
                    activeInstancesToUse.Remove(targetCoreObject);
                }
            }

            //either the instance does not exist or it has been disposed -> crate new
            IServiceProvider dlc = WorkingContextExtensionFacade.Instance.TryLoadDlc<IServiceProvider>(workingContext, "Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineStateChangedProvider");
            // Both services are fetched before the offline target is known. The loaded DLC is used
            // only if an offline target is found.
            ICoreObject offlineTargetCoreObject = WorkingContextExtensionFacade.Instance.GetCommonService<Siemens.Welrator.PlcLanguages.Online.ISplOnlineService>(workingContext).FindOfflineTarget(targetCoreObject);

            if (offlineTargetCoreObject != null)
            {
                // Second cache check, under the offline target, so the online and offline objects
                // of one target share a single instance.
                if (activeInstancesToUse.TryGetValue(offlineTargetCoreObject, out weakRefState))
                {
                    if (weakRefState.TryGetTarget(out state))
                    {
                        return state;
                    }
                    else
                    {
                        activeInstancesToUse.Remove(offlineTargetCoreObject);
                    }
                }

                // A failed TryLoadDlc leaves dlc null, which yields no provider at this
                // line.
                ISplOnlineStateChangedProvider onlineStateChangedProvider = dlc?.GetService<ISplOnlineStateChangedProvider>();
                if (onlineStateChangedProvider != null)
                {
                    // Before adding, purges entries whose key has no open persistence, whose key
                    // is deleted, or whose instance has been collected.
                    CleanupDictionary(activeInstancesToUse);

                    state = new PropertyAdapterDynamicReadOnlyState(offlineTargetCoreObject, onlineStateChangedProvider);
                    // The static handler is attached to the working context of each newly created
                    // instance. Any of those contexts closing resets the cache.
                    offlineTargetCoreObject.GetWorkingContext().WorkingContextClosedEvent += PropertyAdapterDynamicReadOnlyState_WorkingContextClosedEvent;
                    // Only a weak reference is stored, so an instance lives only as long as some
                    // caller holds it.
                    activeInstancesToUse.Add(offlineTargetCoreObject, new WeakReference<IDynamicReadOnlyState>(state));
                    return state;
                }
            }

            return new PropertyAdapterDynamicReadOnlyStateNull();
        }

        private static void PropertyAdapterDynamicReadOnlyState_WorkingContextClosedEvent(object sender, EventArgs e)
        {
            // Clears only the dictionary of the thread raising the event. The next
            // GetOrCreateInstance call on that thread starts with a fresh cache.
            s_ActiveInstances = null;
        }

        private static void CleanupDictionary(IDictionary<ICoreObject, WeakReference<IDynamicReadOnlyState>> activeInstancesDict)
        {
            // ToList materializes the keys first, so removing them does not modify the dictionary
            // while it is being enumerated.
            foreach (ICoreObject coreObjectToRemove in activeInstancesDict
                .Where(d => IsEntryToRemove(d))
                .Select(d => d.Key)
                .ToList())
            {
                activeInstancesDict.Remove(coreObjectToRemove);
            }
        }

        private static bool IsEntryToRemove(KeyValuePair<ICoreObject, WeakReference<IDynamicReadOnlyState>> entryToCheck)
        {
            ICoreObject key = entryToCheck.Key;
            ICorePersistence keyPersistence = key.Persistence;
            // Persistence is read before anything else. A missing or closed persistence, or a
            // deleted key, marks the entry for removal regardless of its instance.
            if ((keyPersistence == null) || !keyPersistence.IsOpen || key.IsDeleted)
            {
                return true;
            }

            IDynamicReadOnlyState value = null;
            return !entryToCheck.Value.TryGetTarget(out value);
        }

        private readonly ICoreObject m_TargetCoreObject;
        private readonly ISplOnlineStateChangedProvider m_OnlineStateChangedProvider;
        private IOnlineStateChangedObserver m_RegisteredObserver;

        private PropertyAdapterDynamicReadOnlyState(
            ICoreObject targetCoreObject,
            ISplOnlineStateChangedProvider onlineStateChangedProvider)
        {
            m_TargetCoreObject = targetCoreObject;
            m_OnlineStateChangedProvider = onlineStateChangedProvider;
        }

        bool IDynamicReadOnlyState.IsReadOnly
        {
            get
            {
                return GetCurrentReadOnlyState();
            }
        }

        /// <summary>
        /// Determines whether current instance is in readonly state by accessing the OnlinestateChangedProvider.
        /// </summary>
        /// <returns></returns>
        private bool GetCurrentReadOnlyState()
        {
            // Return 'NOT ONLINE' as fallback if service is missing or targetCoreObject is not initialized
            if (m_OnlineStateChangedProvider == null)
            {
                return true; // readonly
            }
            if (m_TargetCoreObject == null || m_TargetCoreObject.IsDeleted || m_TargetCoreObject.IsDeleting)
            {
                return true; // readonly
            }

            // Read-only whenever the detailed online state is anything other than NotOnline.
            return m_OnlineStateChangedProvider.GetTargetDetailedOnlineState(m_TargetCoreObject) != OnlineStates.NotOnline;
        }

        /// <summary>
        /// Last reported state. It is set when an observer registers and compared in
        /// NotifiyOnlineStateChanged, so only real transitions raise StateChanged.
        /// </summary>
        private bool m_LastReadOnlyState;

        event EventHandler<EventArgs> IDynamicReadOnlyState.StateChanged
        {
            add
            {
                if (value == null)
                {
                    return;
                }
                // Only the first subscriber triggers observer registration. Later subscribers
                // share the existing observer.
                var wasNull = m_StateChangedEventBackingField == null;
                m_StateChangedEventBackingField += value;

                if (wasNull)
                {
                    //unregister old observer
                    if (m_RegisteredObserver != null)
                    {
                        m_OnlineStateChangedProvider.UnRegisterForOnlineStateChanged(m_RegisteredObserver);
                        m_RegisteredObserver = null;
                    }

                    //Register callback to find out when target goes Online / OffLine
                    if (m_OnlineStateChangedProvider != null)
                    {
                        m_RegisteredObserver = new OnlineStateChangedObserverImpl(m_TargetCoreObject, NotifiyOnlineStateChanged);
                        m_OnlineStateChangedProvider.RegisterForOnlineStateChanged(m_RegisteredObserver);
                        // The baseline is captured right after registering, so the first
                        // notification is compared against the state at subscribe time.
                        m_LastReadOnlyState = GetCurrentReadOnlyState();
                    }
                }
            }

            remove
            {
                if (m_StateChangedEventBackingField == null || value == null)
                {
                    return;
                }

                m_StateChangedEventBackingField -= value;

                // When the last subscriber leaves, the observer is unregistered. The next add then
                // registers a new observer and takes a new baseline.
                if (m_StateChangedEventBackingField == null && m_RegisteredObserver != null)
                {
                    m_OnlineStateChangedProvider.UnRegisterForOnlineStateChanged(m_RegisteredObserver);
                    m_RegisteredObserver = null;
                }
            }
        }

        /// <summary>
        /// ThreadStatic fields cannot rely on an initializer for every thread, so the dictionary is
        /// created lazily in GetOrCreateInstance.
        /// </summary>
        [ThreadStatic]
        private static IDictionary<ICoreObject, WeakReference<IDynamicReadOnlyState>> s_ActiveInstances;

        /// <summary>
        /// Gets the non static custom event handler.
        /// </summary>
        private event EventHandler<EventArgs> m_StateChangedEventBackingField;

        private void NotifiyOnlineStateChanged()
        {
            var readOnlyState = GetCurrentReadOnlyState();
            //check readonly state
            if (m_LastReadOnlyState != readOnlyState)
            {
                m_LastReadOnlyState = readOnlyState;
                // The handler is copied to a local before invoking, so a concurrent unsubscribe
                // cannot null it between the check and the call.
                var eventhandler = m_StateChangedEventBackingField;
                eventhandler?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Implementation of callback from ISplOnlineStateChangedProvider
        /// </summary>
        private sealed class OnlineStateChangedObserverImpl : IOnlineStateChangedObserver
        {
            private readonly ICoreObject m_Target;
            private readonly Action m_NotifyAction;

            internal OnlineStateChangedObserverImpl(ICoreObject targetOfInterest, Action notifyAction)
            {
                m_Target = targetOfInterest;
                m_NotifyAction = notifyAction;
            }

            void IOnlineStateChangedObserver.OnlineStateUpdate(IList<ICoreObject> targetList)
            {
                if (targetList == null)
                {
                    throw new ArgumentNullException("targetList");
                }
                // The provider may report many targets at once. Only lists that contain this
                // target trigger the callback, and a null list throws.
                if (targetList.Contains(m_Target))
                {
                    m_NotifyAction();
                }
            }
        }

        private sealed class PropertyAdapterDynamicReadOnlyStateNull : IDynamicReadOnlyState
        {
            bool IDynamicReadOnlyState.IsReadOnly
            {
                get
                {
                    // The do-nothing instance is never read-only and ignores subscriptions, so
                    // consumers keep editing enabled and never receive events.
                    return false;
                }
            }
            event EventHandler<EventArgs> IDynamicReadOnlyState.StateChanged
            {
                add
                {
                }
                remove
                {
                }
            }
        }
    }
}
