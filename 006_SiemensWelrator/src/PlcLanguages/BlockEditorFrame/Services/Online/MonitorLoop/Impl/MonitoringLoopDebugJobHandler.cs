using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.MonitorLoop.Impl
{
    /// <summary>
    /// Keeps the loop monitoring setting and the program status in step:
    /// resets loop monitoring when the program status is started and restarts
    /// the program status when loop monitoring is switched.
    /// </summary>
    internal class MonitoringLoopDebugJobHandler : IMonitoringLoopDebugJobHandler
    {
        private readonly IMonitorLoopService m_MonitorLoopService;
        private readonly IOnlineManager m_OnlineManager;

        public MonitoringLoopDebugJobHandler(IMonitorLoopService monitorLoopService, IOnlineManager onlineManager)
        {
            if (monitorLoopService == null)
                throw new ArgumentNullException("monitorLoopService");

            if (onlineManager == null)
                throw new ArgumentNullException("onlineManager");

            m_OnlineManager = onlineManager;
            m_MonitorLoopService = monitorLoopService;
        }

        /// <summary>
        /// Call UnregisterFromEvents before discarding this object; both services hold handler
        /// references to it.
        /// </summary>
        public void RegisterToEvents()
        {
            m_MonitorLoopService.LoopMonitoringEnabledChanged += MonitorLoopService_LoopMonitoringEnabledChanged;
            m_OnlineManager.ProgramStatusChanged += OnlineManager_ProgramStatusChanged;
        }

        public void UnregisterFromEvents()
        {
            m_MonitorLoopService.LoopMonitoringEnabledChanged -= MonitorLoopService_LoopMonitoringEnabledChanged;
            m_OnlineManager.ProgramStatusChanged -= OnlineManager_ProgramStatusChanged;
        }

        private void OnlineManager_ProgramStatusChanged(object sender, ProgramStatusChangedEventArgs e)
        {
            // Only status starts matter; stops and other changes leave loop monitoring as it is.
            if (e.Change != ProgramStatusChange.Started)
                return;

            // loop monitoring status has to be reset when the program status is started,
            // except when it is started on startup
            if (e.Reason == ProgramStatusChangedReason.Startup)
                return;

            // If setting this raises LoopMonitoringEnabledChanged, the program status is restarted
            // in turn.
            m_MonitorLoopService.IsLoopMonitoringEnabled = false;
        }

        private void MonitorLoopService_LoopMonitoringEnabledChanged(object sender, EventArgs e)
        {
            // restart the ps when the user has set/reset the monitor loop checkbox
            m_OnlineManager.RestartProgramStatus();
        }
    }
}
