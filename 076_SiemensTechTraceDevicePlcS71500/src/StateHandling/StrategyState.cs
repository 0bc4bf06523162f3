/*
 * Base of the connection states used by the trace device strategy. Each state holds the strategy,
 * core object, debug device, job-reading action and online service, and subscribes to the
 * connection and online-state events of the device and service. Both events lead to the subclass's
 * InternalStateChanged, which usually replaces the state through DeviceStrategy.SetState. A new
 * state built from an old one first unregisters the old state and then copies its context, so only
 * the newest state reacts to events. Create picks OnlineState or OfflineState for the first state.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500.StateHandling
{
    internal abstract class StrategyState
    {
        /// <summary>
        /// Set by Unregister so that a second call does not detach the handlers again.
        /// </summary>
        private bool m_IsDetached;
        private TraceDeviceStrategy m_DeviceStrategy;
        private ICoreObject m_CurrentCoreObject;
        private IDebugDevice m_DebugDevice;
        private IOnlineService m_OnlineService;

        internal TraceDeviceStrategy DeviceStrategy
        {
            get { return m_DeviceStrategy; }
        }

        internal ICoreObject CurrentCoreObject
        {
            get { return m_CurrentCoreObject; }
        }

        internal IDebugDevice DebugDevice
        {
            get { return m_DebugDevice; }
        }

        /// <summary>
        /// The action that reads the jobs; it is handed on unchanged from state to state by Init.
        /// </summary>
        protected Action GetJobsAction { get; set; }

        protected IOnlineService OnlineService
        {
            get { return m_OnlineService; }
        }

        /// <summary>
        /// True only when the debug device is Offline and the online service reports the target as
        /// Disconnected or DisconnectedTimedOut; an online device returns false without querying
        /// the service.
        /// </summary>
        protected bool IsDisconnected
        {
            get
            {
                if (DebugDevice.ConnectionState == ConnectionState.Offline)
                {
                    TargetOnlineState result = OnlineService.GetOnlineState(CurrentCoreObject);
                    return (result == TargetOnlineState.Disconnected ||
                            result == TargetOnlineState.DisconnectedTimedOut);
                }

                return false;
            }
        }

        public abstract void GetJobs();

        /// <summary>
        /// Picks the first state from the current connection: Online gives OnlineState, and any
        /// other connection state gives OfflineState.
        /// </summary>
        public static StrategyState Create(
            TraceDeviceStrategy strategy,
            ICoreObject currentCoreObject,
            IDebugDevice debugDevice,
            Action getJobs,
            IOnlineService onlineService)
        {
            if (debugDevice.ConnectionState == ConnectionState.Online)
            {
                return new OnlineState(strategy, currentCoreObject, debugDevice, getJobs, onlineService);
            }

            return new OfflineState(strategy, currentCoreObject, debugDevice, getJobs, onlineService);
        }

        public void DebugDevice_ConnectionStateChanged(object sender, DeviceResultArgs args)
        {
            InternalStateChanged();
        }

        /// <summary>
        /// Reacts only to finished online checks for the open project's own target; the target is
        /// compared by reference with the one found for the current core object, so events for
        /// other targets are ignored.
        /// </summary>
        public void OnlineService_OnlineStateChanged(object sender, OnlineStateChangedEventArgs args)
        {
            if (args.StateTransition == OnlineStateTransition.CheckingCompleted &&
                CurrentCoreObject.Persistence.IsOpen &&
                ReferenceEquals(args.OnlineTarget, OnlineService.FindOnlineTarget(CurrentCoreObject)))
            {
                InternalStateChanged();
            }
        }

        protected abstract void InternalStateChanged();

        /// <summary>
        /// Throws when Init was never called, because the handlers cannot be removed without the
        /// device; after the first successful call, later calls do nothing.
        /// </summary>
        internal void Unregister()
        {
            if (m_IsDetached == false)
            {
                if (m_DebugDevice == null)
                {
                    throw new TechTraceException("DebugDevice is null. Perhaps Init() hasn't been called.");
                }

                OnlineService.OnlineStateChanged -= OnlineService_OnlineStateChanged;
                m_DebugDevice.ConnectionStateChanged -= DebugDevice_ConnectionStateChanged;
                m_IsDetached = true;
            }
        }

        /// <summary>
        /// The old state is unregistered before this state subscribes, so a single event never
        /// reaches both states.
        /// </summary>
        protected void Init(StrategyState state)
        {
            state.Unregister();
            Init(state.DeviceStrategy, state.CurrentCoreObject, state.DebugDevice, state.GetJobsAction, state.OnlineService);
        }

        /// <summary>
        /// Precondition: debugDevice and onlineService are non-null, because both are subscribed to
        /// at once.
        /// </summary>
        protected void Init(TraceDeviceStrategy strategy, ICoreObject currentCoreObject, IDebugDevice debugDevice, Action getJobs, IOnlineService onlineService)
        {
            m_DeviceStrategy = strategy;
            m_CurrentCoreObject = currentCoreObject;
            m_DebugDevice = debugDevice;
            GetJobsAction = getJobs;
            m_OnlineService = onlineService;
            m_DebugDevice.ConnectionStateChanged += DebugDevice_ConnectionStateChanged;
            m_OnlineService.OnlineStateChanged += OnlineService_OnlineStateChanged;
        }
    }
}
