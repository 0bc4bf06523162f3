/*
 * Keeps the project manager passed to Initialize and serves the working context, core project
 * context and two services loaded from it. Initialize must be called first: members that reach
 * CheckForInit throw InvalidOperationException until it has run, and the two service getters reach
 * it through GetDlc. Each service is cached after its first non-null load.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Automation.Basics;
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Localization;
using Siemens.Automation.DomainServices.Interfaces.AbstractFacetContainerModel;
using Siemens.Automation.DomainServices.Interfaces.Dlc.BL;
using Siemens.Automation.DomainServices.Interfaces.Facet.BL;
using Siemens.Automation.Features;
using Siemens.Automation.Opns.State;
using Siemens.Automation.Opns.State.Interface;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;

namespace Siemens.Welrator.Safety.Core.Migration
{
	internal class MigrationFinalizerInProcessingContext : IMigrationFinalizerInProcessingContext
	{
		private IPrimaryProjectManager m_ProjectManager;
		private IFailsafeEngineHelper m_FailsafeEngineHelper;
		private IDefaultBlocknameService m_DefaultBlocknameService;
		private bool m_Init;

		/// <summary>
		/// A null argument throws and leaves the instance uninitialized; a later call replaces the
		/// stored manager.
		/// </summary>
		public void Initialize(IPrimaryProjectManager workingContext)
		{
			if (workingContext == null)
			{
				throw new ArgumentNullException(nameof(workingContext));
			}
			else
			{
				m_ProjectManager = workingContext;
				m_Init = true;
			}
		}

		public IFailsafeEngineHelper FailsafeEngineHelper
		{
			get
			{
				// Caching keys on null, so a load that yields null is attempted again on every
				// read.
				if (m_FailsafeEngineHelper == null)
				{
					m_FailsafeEngineHelper = this.GetDlc<IFailsafeEngineHelper>(Dlcs.FailsafeEngineHelper);
				}

				return m_FailsafeEngineHelper;
			}
		}

		public bool HasFailsafeEngineHelper
		{
			get
			{
				CheckForInit();
				return this.FailsafeEngineHelper != null;
			}
		}

		public IDefaultBlocknameService DefaultBlocknameService
		{
			get
			{
				if (m_DefaultBlocknameService == null)
				{
					m_DefaultBlocknameService = this.GetDlc<IDefaultBlocknameService>(Dlcs.DefaultBlocknameService);
				}

				return m_DefaultBlocknameService;
			}
		}

		public IWorkingContext WorkingContext
		{
			get
			{
				CheckForInit();
				// Nothing is cached here, so each read, including the one inside
				// HasWorkingContext, resolves the context again.
				return ModelUtilities.GetProjectContext(m_ProjectManager);			
			}
		}

		public bool HasWorkingContext
		{
			get
			{
				CheckForInit();
				return this.WorkingContext != null;
			}
		}

		public ICoreContext ProjectContext
		{
			get
			{
				CheckForInit();
				return ModelUtilities.GetCorePersistence(m_ProjectManager).ProjectContext;
			}
		}

		public bool IsProjectContext
		{
			get
			{
				CheckForInit();
				// Unlike ProjectContext, this only tests PrimaryProject and does not go through
				// the core persistence.
				return m_ProjectManager.PrimaryProject != null;
			}
		}

		private T GetDlc<T>(string dlcId) where T : class
		{
			CheckForInit();
			// The as cast turns a loaded object of another type into null instead of throwing
			// InvalidCastException.
			return ModelUtilities.GetProjectContext(m_ProjectManager).DlcManager.Load(dlcId, false) as T;
		}

		private void CheckForInit()
		{
			if (!m_Init)
			{
				throw new InvalidOperationException("please call Initialize method first.");
			}
		}
	}
}
