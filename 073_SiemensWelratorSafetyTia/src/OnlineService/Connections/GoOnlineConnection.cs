/*
 * A connection that follows an offline CPU in the project. It is built with the offline CPU only
 * and subscribes to the online-state event for the offline controller target at construction. The
 * PLC counts as online only when the online service reports the ES-services-only state for the
 * CPU; otherwise, opening is skipped. Data reads and multi-ES subscriptions create the connection
 * proxy on demand before using it. The OnlineEventsRegistered flag stops the subscription and
 * unsubscription from happening twice.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.EventHandler;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Siemens.Automation.CommonServices;

using OnlineConnectionState = Siemens.Automation.DomainModel.TargetOnlineState;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
    internal class GoOnlineConnection : FailsafeConnectionBase, IGoOnlineConnection
    {
        public GoOnlineConnection(ICoreObject offlineCpu,
            string fConnectionId,
            IFailsafeObjectFactory fObjectFactory,
            ISynchronizeInvoke synchronizer,
            Func<ICoreObject, IHFCapableOnlineService> onlineService,
            IProxysFactory proxysFactory,
            IOnlineEventProvider onlineEventProvider,
            ICommandProcessor commandProcessor)
            : base(offlineCpu, null, null, fConnectionId, fObjectFactory, synchronizer, onlineService,
            proxysFactory, onlineEventProvider, commandProcessor)
        {
            RegisterOnlineStateChangedEvent();
        }

        private bool OnlineEventsRegistered { get; set; }

        public override bool IsAssociatedPlcOnline
        {
            get
            {
                // Without an offline CPU, the CPU of an unspecific online device is used instead.
                // With neither, or with no online service for that CPU, the result is false.
                IUnspecificCpu offlineCpu = OfflineCpu;
                if (OfflineCpu == null && OnlineDevice is IUnspecificOnlineCpu)
                {
                    offlineCpu = ((IUnspecificOnlineCpu) OnlineDevice).Cpu;
                }
                if (offlineCpu != null)
                {
                    var hfOnlineService = GetOnlineService(offlineCpu.ExtractEncapsulatedCoreObject());
                    if (hfOnlineService == null) return false;

                    var onlineConnectionState = hfOnlineService.GetOnlineState(offlineCpu);
                    // Any other state counts as not online.
                    return onlineConnectionState == OnlineConnectionState.ESServicesOnly;
                }
                return false;
            }
        }

        public void BeginGetDataAsync(Action<IAsyncDataDto> updateCallBack)
        {
            if (updateCallBack == null)
            {
                throw new ArgumentNullException(nameof(updateCallBack));
            }
            // The proxy is created on demand here, so this can be called before any Open.
            InitConnectionProxyIfNecessary();
            FConnectionProxy.BeginOpenConnectionAndGetData(updateCallBack);
        }

        public void SubscribeMultiEsChangesFor(ICpuGranularCallbackbroker cpuGranularCallbackbroker)
        {
            if (cpuGranularCallbackbroker == null)
            {
                throw new ArgumentNullException(nameof(cpuGranularCallbackbroker));
            }
            InitConnectionProxyIfNecessary();
            FConnectionProxy.TrySubscribeCallbackForOnlineMultiEsChanges(cpuGranularCallbackbroker);
        }


        protected override void InitializeOpen()
        {
            DetermineOnlineTarget();
        }

        protected override void OpenConnection()
        {
            // If the PLC is not in the required state or the CPU cannot be reached, the method
            // returns without opening and without an error.
            if (!IsAssociatedPlcOnline || IsOnlineCpuNotReachable)
            {
                return;
            }

            // Open a fOMS connection
            FConnectionProxy.OpenConnection();
        }

        protected override void CloseConnection()
        {
            // The null-conditional covers a proxy that has not been created.
            FConnectionProxy?.CloseConnection();
        }

        protected override void DisposeConnection()
        {
            FConnectionProxy?.DisposeConnection();
        }

        protected override void UnregisterFromOnlineServiceEvents()
        {
            if (OnlineEventsRegistered)
            {
                m_OnlineEventProvider.UnsubscribeOnlineStateChangedEvent(OfflineControllerTarget, OnlineStateChanged);
                OnlineEventsRegistered = false;
            }
        }

        protected override void TryReConnect()
        {
            // Unlike the life-list connection, reconnecting calls Open instead of calling
            // OpenConnection directly.
            Open();
        }

        private void RegisterOnlineStateChangedEvent()
        {
            // The flag makes repeated calls subscribe only once, and lets
            // UnregisterFromOnlineServiceEvents unsubscribe only what was subscribed.
            if (!OnlineEventsRegistered)
            {
                m_OnlineEventProvider.SubscribeOnlineStateChangedEvent(OfflineControllerTarget, OnlineStateChanged, OnlineEventPriority.EventHandled);
                OnlineEventsRegistered = true;
            }
        }
    }
}
