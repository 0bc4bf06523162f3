/*
 * Exposes the UMAC UI interfaces on an AbstractDlc and sends each call to one of two inner
 * services, chosen by the working context's scope. In the "Project" scope it registers the
 * authorization and eventing services after attach and builds a SafetyUmacUIService from them on
 * first use. In any other scope it builds SafetyUmacUINoProjectScopeService, which answers
 * negatively and rejects event subscriptions. OnPostAttach must run before the first project-scope
 * call, because building the project service resolves those registrations.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.UI.AccessControl.UMAC
{
	[ExcludeFromCodeCoverage]
	internal class SafetyUmacUIServiceDlc : AbstractDlc, ISafetyUmacUI, ISafetyUmacEventing, ISafetyUmac, ISafetyUmacPLC
	{
		private const string ProjectScope = "Project";

		/// <summary>
		/// Created on first project-scope access and reused afterwards.
		/// </summary>
		private ISafetyUmacUI m_SafetyUmacUIService;

		/// <summary>
		/// Created on first access outside the project scope and reused afterwards; both fields can
		/// end up filled if the scope differs between calls.
		/// </summary>
		private ISafetyUmacUI m_SafetyUmacUIServiceNoProjectScope;

		/// <summary>
		/// The scope is read again on every access, so a later scope change switches the delegate
		/// without rebuilding the one already cached.
		/// </summary>
		private ISafetyUmacUI SafetyUmacUIService
		{
			get
			{
				if (base.WorkingContext.Scope == "Project")
				{
					// Resolve depends on the registrations made in OnPostAttach for this scope.
					return m_SafetyUmacUIService ?? (m_SafetyUmacUIService = new SafetyUmacUIService(Resolve<ISafetyUmacAuthorization>(), Resolve<ISafetyUmacEventing>()));
				}
				return m_SafetyUmacUIServiceNoProjectScope ?? (m_SafetyUmacUIServiceNoProjectScope = new SafetyUmacUINoProjectScopeService());
			}
		}

		/// <summary>
		/// Private, so no other code can construct the class with new.
		/// </summary>
		private SafetyUmacUIServiceDlc()
		{
		}

		protected override void OnPostAttach()
		{
			// The base attach runs first, before this class registers anything.
			base.OnPostAttach();
			// Registrations happen only in the project scope, because the no-project service needs
			// no resolved services.
			if (base.WorkingContext.Scope == "Project")
			{
				Register<ISafetyUmacAuthorization>(Dlcs.SafetyUmacAuthorizationServiceDlc);
				Register<ISafetyUmacEventing>(Dlcs.SafetyUmacEventingDlc);
			}
		}

		public bool IsProjectProtected => SafetyUmacUIService.IsProjectProtected;

		public bool IsUmacReadOnlyActive => SafetyUmacUIService.IsUmacReadOnlyActive;

		public bool IsUseableInCurrentWorkingContext()
		{
			return SafetyUmacUIService.IsUseableInCurrentWorkingContext();
		}

		/// <summary>
		/// Outside the project scope, adding or removing a handler throws from the inner service.
		/// </summary>
		public event EventHandler<UmacProtectionStateChangedEventArgs> UmacProtectionStateChanged
		{
			add
			{
				SafetyUmacUIService.UmacProtectionStateChanged += value;
			}
			remove
			{
				SafetyUmacUIService.UmacProtectionStateChanged -= value;
			}
		}

		public bool IsUmacAtPlcSupported(IUnspecificCpu cpu)
		{
			return SafetyUmacUIService.IsUmacAtPlcSupported(cpu);
		}

		public UmacMode GetUmacMode(IUnspecificCpu cpu)
		{
			return SafetyUmacUIService.GetUmacMode(cpu);
		}
	}
}
