/*
 * Logs telemetry about a project's blocks just before each project closes. Attach stores the
 * working context. PostAttach resolves the project manager from it and subscribes to Opened, and
 * PreDetach unsubscribes. Each opened project gets a one-shot Closing handler, which hands the
 * project to a lazily created SplProjectEventTelemetry that uses this object as its service
 * provider.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Automation.ProjectManager;

namespace Siemens.Welrator.Lang.Telemetry.DOL
{
	internal class ProjectManagerTelemetryDlc : IDlc, SplProjectEventTelemetry.IServices
	{
		private ITiaProjectManager m_TiaProjectManager;
		private ISplProjectEventTelemetry m_ProjectEventTelemetry;

		public ICommonSplTelemetryEventSource SplEventSource => SplTelemetryAccess.EventSource;

		public PreDetachResults CanUnload => PreDetachResults.SuccessfulDetach;

		public string ClassName => GetType().FullName;

		public IWorkingContext WorkingContext { get; private set; }
		
		private ISplProjectEventTelemetry Telemetry => m_ProjectEventTelemetry ?? (m_ProjectEventTelemetry = new SplProjectEventTelemetry(this));

		public void Detach()
		{
			WorkingContext = null;
		}

		public IDlc Clone(IWorkingContext workingContext)
		{
			return new ProjectManagerTelemetryDlc();
		}

		public bool Attach(IWorkingContext workingContext)
		{
			WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");

			return true;
		}

		public void PostAttach()
		{
			// Relies on Attach having set WorkingContext first; if no project manager resolves,
			// the component stays passive.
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
			var tiaProject = e?.TiaProject;

			if (tiaProject != null)
			{
				tiaProject.Closing += BeforeProjectClosed;
			}
		}

		private void BeforeProjectClosed(object sender, EventArgs e)
		{
			if (sender is ITiaProject project)
			{
				// Unsubscribing before logging means each opened project is logged at most once,
				// even if Closing is raised again.
				project.Closing -= BeforeProjectClosed;
				Telemetry.LogProjectInformation(project);
			}
		}
	}
}
