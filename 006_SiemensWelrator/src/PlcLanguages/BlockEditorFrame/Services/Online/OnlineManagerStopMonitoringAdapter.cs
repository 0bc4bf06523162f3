/*
 * Turns the online manager's program status changes into a plain MonitoringStopped event, raised
 * only for Stopped changes. The adapter is subscribed to the manager only while at least one
 * handler is attached. The first add hooks the manager and removing the last handler unhooks it,
 * so an adapter with no listeners leaves no handler on the manager.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    internal sealed class OnlineManagerStopMonitoringAdapter : IStopMonitoringAdapter
    {
        private readonly IOnlineManager m_OnlineManager;

        internal OnlineManagerStopMonitoringAdapter(IOnlineManager onlineManager)
        {
            if (onlineManager == null)
            {
                throw new ArgumentNullException(nameof(onlineManager));
            }

            m_OnlineManager = onlineManager;
        }

        public event EventHandler MonitoringStopped
        {
            add
            {
                if (InternalRelayEvent == null)
                {
                    m_OnlineManager.ProgramStatusChanged += new EventHandler<ProgramStatusChangedEventArgs>(OnProgramStatusChanged);
                }
                InternalRelayEvent += value;
            }
            remove
            {
                InternalRelayEvent -= value;
                if (InternalRelayEvent == null)
                {
                    m_OnlineManager.ProgramStatusChanged -= new EventHandler<ProgramStatusChangedEventArgs>(OnProgramStatusChanged);
                }
            }
        }

        private event EventHandler InternalRelayEvent;

        private void OnProgramStatusChanged(object sender, ProgramStatusChangedEventArgs e)
        {
            if (e != null && e.Change == ProgramStatusChange.Stopped)
            {
                // Passes the manager's sender on, not this adapter, with empty arguments.
                InternalRelayEvent?.Invoke(sender, EventArgs.Empty);
            }
        }
    }
}
