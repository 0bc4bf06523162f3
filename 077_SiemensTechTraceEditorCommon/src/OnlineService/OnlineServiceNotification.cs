/*
 * Forwards online-service callbacks for a target to two delegates, one for a target that has gone
 * online and one for a target that is going offline. The instance is bound to the thread that
 * constructs it, and every interface entry first runs CheckState, which throws when called from
 * another thread or after Unsubscribed. CanGoOffline always agrees, the update priority is always
 * low, and GoingOnline only runs the state check.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common.OnlineService
{
    internal sealed class OnlineServiceNotification : IOnlineNotification
    {
        /// <summary>
        /// The delegates may be null; the forwarding methods skip a null delegate instead of
        /// calling it.
        /// </summary>
        private Action<ICoreObject> m_OnGoneOnline;
        private Action<ICoreObject> m_OnGoingOffline;
        private bool m_Unsubscribed;
        private System.Threading.Thread m_Thread;

        public OnlineServiceNotification(Action<ICoreObject> onGoneOnline, Action<ICoreObject> onGoingOffline)
        {
            m_OnGoneOnline = onGoneOnline;
            m_OnGoingOffline = onGoingOffline;
            // The constructing thread is captured here, and CheckState compares every later call
            // against it.
            m_Thread = System.Threading.Thread.CurrentThread;
        }

        /// <summary>
        /// Drops both delegates and marks the object, so any later interface call throws from
        /// CheckState.
        /// </summary>
        internal void Unsubscribed()
        {
            m_OnGoneOnline = null;
            m_OnGoingOffline = null;
            m_Unsubscribed = true;
        }

        bool IOnlineNotification.CanGoOffline(ICoreObject target)
        {
            CheckState();
            return true;
        }

        OnlineUpdatePriority IOnlineNotification.GetUpdatePriority(ICoreObject target)
        {
            CheckState();
            return OnlineUpdatePriority.LowPriority;
        }

        void IOnlineNotification.GoingOffline(ICoreObjectCollection targetList)
        {
            CheckState();
            if (m_OnGoingOffline != null)
            {
                // Calls the delegate once for each target, in the collection's enumeration order.
                foreach (ICoreObject target in targetList)
                {
                    m_OnGoingOffline(target);
                }
            }
        }

        void IOnlineNotification.GoingOnline(ICoreObjectCollection targetList)
        {
            CheckState();
        }

        void IOnlineNotification.GoneOnline(ICoreObject target)
        {
            CheckState();
            if (m_OnGoneOnline != null)
            {
                m_OnGoneOnline(target);
            }
        }

        /// <summary>
        /// The thread test runs first, so a call from a wrong thread reports that error even after
        /// unsubscribing; the d05 format pads thread ids to five digits, e.g. 42 becomes 00042.
        /// </summary>
        private void CheckState()
        {
            var currentThread = System.Threading.Thread.CurrentThread;
            if (m_Thread != currentThread)
            {
                throw new InvalidOperationException(
                    $"Call from wrong thread. Object is bound to thread '{m_Thread.Name}' [{m_Thread.ManagedThreadId:d05}], " +
                    $"but is called from thread '{currentThread.Name}' [{currentThread.ManagedThreadId:d05}]");
            }

            if (m_Unsubscribed)
            {
                throw new InvalidOperationException(
                    $"OnlineServiceNotification.{nameof(IOnlineNotification)} already unsubscribed!");
            }
        }
    }
}
