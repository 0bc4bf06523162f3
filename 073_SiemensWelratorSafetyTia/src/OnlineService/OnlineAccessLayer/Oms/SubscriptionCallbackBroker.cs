/*
 * Gates subscription notifications until the consumer is ready. The first notification is
 * discarded. Later ones wait up to 30 seconds for StartRouteBlockedCallbacks to open a
 * manual-reset gate and then go to the stored callback; on timeout, the CPU-granular broker
 * receives a fatal subscription status instead. Dispose clears the callback and opens, then
 * disposes, the gate, so blocked or later notifications end without being forwarded.
 */
using System;
using System.Threading;
using Siemens.Automation.OMSPlus.Managed;
using static Siemens.Automation.OMSPlus.Managed.ClientSession;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.EventHandler;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal class SubscriptionCallbackBroker : ISubscriptionCallbackBroker, IDisposable
    {
        private volatile bool m_FirstInitialTriggerReceipted;
        private volatile NoticeCBHandler m_CallBack;
        /// <summary>
        /// Starts closed; once set it stays open, so every later notification passes without
        /// waiting.
        /// </summary>
        private readonly ManualResetEvent m_WaitForInitManualResetEvent;
        /// <summary>
        /// Guards the callback check against Dispose, which clears the callback and disposes the
        /// gate under the same lock.
        /// </summary>
        private readonly object m_LockO = new object();
        private readonly ICpuGranularCallbackbroker m_CpuGranularCallbackbroker;

        public SubscriptionCallbackBroker(ICpuGranularCallbackbroker cpuGranularCallbackbroker,
            NoticeCBHandler callBack)
        {
            m_CallBack = callBack;
            m_CpuGranularCallbackbroker = cpuGranularCallbackbroker;
            m_WaitForInitManualResetEvent = new ManualResetEvent(false);
        }

        public void StartRouteBlockedCallbacks()
        {
            m_WaitForInitManualResetEvent.Set();
        }

        public void Callback(ServiceCBData callbackdata, Object subscriptionobject,
            int changedelements)
        {
            // initial trigger from OMS+ itself, which must be ignored because he was called by initialization (D_SNC_SubscribeSingleObject)
            if (!m_FirstInitialTriggerReceipted)
            {
                m_FirstInitialTriggerReceipted = true;
                return;
            }
            
            lock (m_LockO)
            {
                if (m_CallBack == null)
                {
                    return;
                }
            }

            bool gateOpened;
            try
            {
                // A wait that times out returns false; a wait on an already disposed gate throws
                // and is handled below.
                gateOpened = m_WaitForInitManualResetEvent.WaitOne(TimeSpan.FromSeconds(30));
            }
            catch (ObjectDisposedException)
            {
                // Dispose ran after the null check above; the callback is dropped.
                return;
            }

            if (!gateOpened)
            {
                m_CpuGranularCallbackbroker.NotifySubscriptionStatus(MultiEsChangedEventBl.FatalErrorStatus);
                return;
            }

            // The callback is read again after the wait: if Dispose opened the gate, it is already
            // null and nothing is invoked.
            m_CallBack?.Invoke(callbackdata, subscriptionobject, changedelements);
        }

        public void Dispose()
        {
            lock (m_LockO)
            {
                m_CallBack = null;
                // Setting the gate before disposing it releases any waiting notification, which
                // then finds the callback null.
                m_WaitForInitManualResetEvent.Set();
                m_WaitForInitManualResetEvent.Dispose();
            }
        }
    }
}
