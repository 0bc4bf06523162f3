/*
 * Connects project telemetry to the application's working context by watching the lifetime of
 * projects. PostAttach subscribes to the project manager's Opened event. Each opened project then
 * gets a Closing handler, which unhooks itself and triggers the project-close telemetry. PreDetach
 * removes the Opened subscription again.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ProjectManager;
using System;

namespace Siemens.Welrator.Tech.Telemetry.DOL
{
    internal class TOProjectManagerTelemetryDlc : IDlc
    {
        private ITiaProjectManager m_TiaProjectManager;

        public IWorkingContext WorkingContext { get; private set; }
        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.Uninterruptible; }
        }

        public string ClassName
        {
            get { return GetType().FullName; }
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            // The clone starts unattached and takes nothing from the argument, so Attach must be
            // called on it.
            return new TOProjectManagerTelemetryDlc();
        }

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
            return true;
        }

        public void PostAttach()
        {
            // No subscriptions are made when the application id is "CreateSysLib".
            if (WorkingContext.ApplicationId == "CreateSysLib") { return; }
            m_TiaProjectManager = WorkingContext.DlcResolver.Get<ITiaProjectManager>();
            if (m_TiaProjectManager != null)
            {
                m_TiaProjectManager.Opened += OnProjectOpened;
            }
        }

        public void PreDetach()
        {
            if (m_TiaProjectManager != null)
            {
                m_TiaProjectManager.Opened -= OnProjectOpened;
                m_TiaProjectManager = null;
            }
        }

        private void OnProjectOpened(object sender, TiaProjectEventArgs e)
        {
            if ((e?.TiaProject as ITiaProject) is ITiaProject tiaProject)
            {
                tiaProject.Closing += OnProjectClosing;
            }
        }

        private void OnProjectClosing(object sender, EventArgs e)
        {
            if (sender is ITiaProject tiaProject)
            {
                // Unsubscribed first, so the handler runs at most once per opened project.
                tiaProject.Closing -= OnProjectClosing;
                TOProjectEventTelemetry.LogProjectInformation(tiaProject);
            }
        }
    }
}
