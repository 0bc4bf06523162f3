using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.PropertyAdapter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog
{
	/// <summary>
	/// Lazily builds the property adapters for the user-creation dialog and checks them together
	/// for dialog validity.
	/// </summary>
	internal class UmcUserCreationController : IUmcUserCreationController
	{
		private IPropertyAdapter m_UserName;
		private IPropertyAdapter m_NewPassword;
		private IPropertyAdapter m_ConfirmPassword;
		private IPropertyAdapter m_OkButtonAdapter;
		private readonly IUmcUserCreationAdapterFactory m_umcUserConfigurationPropertyAdapterFactory;
		private readonly IPasswordPolicyService m_PasswordPolicyService;
		private List<IPropertyAdapter> m_ActivePropertyAdapters;

		/// <summary>
		/// Constructor
		/// </summary>
		internal UmcUserCreationController(IUmcUserCreationAdapterFactory propertyAdapterFactory, IPasswordPolicyService passwordPolicyService)
		{
			m_umcUserConfigurationPropertyAdapterFactory = propertyAdapterFactory;
			m_PasswordPolicyService = passwordPolicyService;
		}

		/// <summary>
		/// User Name Property Adapter
		/// </summary>
		public IPropertyAdapter UserName
		{
			get
			{
				// Created once and reused, so repeated reads return the same adapter instance.
				m_UserName = m_UserName ?? m_umcUserConfigurationPropertyAdapterFactory.CreatePropertyAdapter(nameof(UserName), null, null);
				return m_UserName;
			}
		}

		/// <summary>
		/// New Password Property Adapter
		/// </summary>
		public IPropertyAdapter NewPasswordAdapter
		{
			get
			{
				// Only the password adapters receive the password policy service.
				m_NewPassword = m_NewPassword ?? m_umcUserConfigurationPropertyAdapterFactory.CreatePropertyAdapter("NewPassword", null, m_PasswordPolicyService);
				return m_NewPassword;
			}
		}

		/// <summary>
		/// Confirm Password Property Adapter
		/// </summary>
		public IPropertyAdapter ConfirmPasswordAdapter
		{
			get
			{
				// Created with NewPasswordAdapter as its related adapter, which also forces the
				// new-password adapter to be created first.
				m_ConfirmPassword = m_ConfirmPassword ?? m_umcUserConfigurationPropertyAdapterFactory.CreatePropertyAdapter("ConfirmPassword", NewPasswordAdapter, null);
				return m_ConfirmPassword;
			}
		}

		/// <summary>
		/// Ok Button Property Adapter
		/// </summary>
		public IPropertyAdapter OkButtonAdapter
		{
			get
			{
				if (m_OkButtonAdapter == null)
				{
					// The dependent list is whatever m_ActivePropertyAdapters holds now. If
					// SetDialogMode has not run yet, null is passed and later adapter lists are
					// not seen.
					m_OkButtonAdapter = m_umcUserConfigurationPropertyAdapterFactory.CreatePropertyAdapter(nameof(OkButtonAdapter), null, m_PasswordPolicyService);
					((m_OkButtonAdapter.PropertyOwner) as IUserDialogButtonAdapter)?.DependentPropertyAdapters(m_ActivePropertyAdapters);
				}
				return m_OkButtonAdapter;
			}
		}

		/// <summary>
		/// Method to signal that view model has to handle the Password validation now
		/// </summary>
		bool IUmcUserCreationController.IsDialogValid()
		{
			// Throws if SetDialogMode has not been called, or if an adapter owner does not
			// implement IUserDialogAdapterProvider.
			return m_ActivePropertyAdapters.TrueForAll(p => (p.PropertyOwner as IUserDialogAdapterProvider).IsValid());
		}

		/// <summary>
		/// Method to signal that view model is handling the Password validation now
		/// </summary>
		void IUmcUserCreationController.SetDialogMode()
		{
			// Must run before IsDialogValid, and before OkButtonAdapter is first read, so both see
			// the adapter list.
			GetActiveAdapters();
		}

		/// <summary>
		/// Method for getting the required active adapters 
		/// at a given instance of time
		/// </summary>
		private void GetActiveAdapters()
		{
			// Each call builds a new list. An OK adapter created earlier still holds the previous
			// list.
			m_ActivePropertyAdapters = new List<IPropertyAdapter>();
			// The getters create any missing adapters, so the list always holds exactly these
			// three.
			m_ActivePropertyAdapters.AddRange(new[] { m_UserName ?? UserName, m_NewPassword ?? NewPasswordAdapter, m_ConfirmPassword ?? ConfirmPasswordAdapter });
		}
	}
}
