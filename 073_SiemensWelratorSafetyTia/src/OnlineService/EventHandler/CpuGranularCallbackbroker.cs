/*
 * Collects online-value-change flags and multi-ES subscription status for one offline target, then
 * hands them to two callbacks in a throttled way. The Notify methods can be called often: each ORs
 * its value into a pending field under a shared lock and asks the throttled updater for a run. The
 * updater later calls Callcallbacks through the given ISynchronizeInvoke. Callcallbacks takes a
 * copy of the pending values and resets them, then calls the callbacks outside the lock. The value
 * callback runs whenever any flags are pending, while the status message callback runs only on the
 * first run.
 */
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Throttler;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal class CpuGranularCallbackbroker : ICpuGranularCallbackbroker
    {
        /// <summary>
        /// Guards both pending fields, so that merging in the Notify methods and the copy-and-reset
        /// in Callcallbacks cannot interleave.
        /// </summary>
        private readonly object m_DataChangeLockObject;
        private readonly IThrottledUpdater m_ThrottledUpdater;
        private readonly ICoreObject m_OfflineTarget;
        private readonly System.Action<ICoreObject, OnlineValueChanged> m_CallBack;
        private readonly System.Action<OnlineMultiEsSubscriptionStatus, ICoreObject> m_ShowMessageCallback;
        /// <summary>
        /// Pending flags merged since the last run; Callcallbacks resets this to None.
        /// </summary>
        private volatile OnlineValueChanged m_OnlineValueChanged;
        /// <summary>
        /// Becomes true after the first run, so the status message callback is shown at most once
        /// per instance.
        /// </summary>
        private volatile bool m_FirstInitialTrigger;
        private volatile OnlineMultiEsSubscriptionStatus m_MultiEsSubscriptionStatus = OnlineMultiEsSubscriptionStatus.MultiEsUsabilityUnknown;

        internal CpuGranularCallbackbroker(ISynchronizeInvoke synchronizeInvoke, ICoreObject offlineTarget,
            System.Action<ICoreObject, OnlineValueChanged> callBack, System.Action<OnlineMultiEsSubscriptionStatus, ICoreObject> showMessageCallback)
        {
            // Callcallbacks is the action the throttled updater runs through synchronizeInvoke, so
            // several Notify calls close together can lead to one callback run with merged flags.
            m_ThrottledUpdater = new ThrottledUpdater(synchronizeInvoke, Callcallbacks);
            m_OfflineTarget = offlineTarget;
            m_CallBack = callBack;
            m_ShowMessageCallback = showMessageCallback;
            m_DataChangeLockObject = new object();
        }

        public void NotifyOnlineValueChanged(OnlineValueChanged onlineValueChanged)
        {
            lock (m_DataChangeLockObject)
            {
                // ORing keeps flags from earlier notifications that no run has consumed yet, so
                // none is lost when runs are throttled.
                m_OnlineValueChanged |= onlineValueChanged;
            }

            m_ThrottledUpdater.UpdateThrottled();
        }

        public void NotifySubscriptionStatus(OnlineMultiEsSubscriptionStatus multiEsSubscriptionStatus)
        {
            lock (m_DataChangeLockObject)
            {
                // Statuses merge the same way as value flags until the next run takes and resets
                // them.
                m_MultiEsSubscriptionStatus |= multiEsSubscriptionStatus;
            }

            m_ThrottledUpdater.UpdateThrottled();
        }

        private void Callcallbacks()
        {
            OnlineValueChanged onlineValueChanged = OnlineValueChanged.None;
            OnlineMultiEsSubscriptionStatus multiEsSubscriptionStatus = OnlineMultiEsSubscriptionStatus.MultiEsUsabilityUnknown;

            // lock to copy, faster then invoke within lock --> no DeadLock on main thread, if subscribe/unsubscribe triggered during download
            lock (m_DataChangeLockObject)
            {
                // Copying into locals lets the callbacks below run without holding the lock.
                onlineValueChanged |= m_OnlineValueChanged;
                multiEsSubscriptionStatus |= m_MultiEsSubscriptionStatus;

                // Resetting in the same lock as the copy means a notification that arrives later
                // goes to the next run, not this one.
                m_OnlineValueChanged = OnlineValueChanged.None;
                m_MultiEsSubscriptionStatus = OnlineMultiEsSubscriptionStatus.MultiEsUsabilityUnknown;
            }

            // When only a status notification caused this run, no value flags are pending and the
            // value callback is skipped.
            if (onlineValueChanged != OnlineValueChanged.None)
                m_CallBack(m_OfflineTarget, onlineValueChanged);

            // Only the first run shows the status, with whatever was merged by then. Later runs
            // still clear the pending status, but they do not pass it on.
            if (!m_FirstInitialTrigger)
            {
                m_FirstInitialTrigger = true;
                m_ShowMessageCallback(multiEsSubscriptionStatus, m_OfflineTarget);
            }
        }
    }
}
