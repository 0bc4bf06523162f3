/*
 * Holds the local and central user-management switches as two property adapters. The injected
 * factory creates them during construction under the keys "LocalUserConfiguration" and
 * "CentralUserConfiguration". Both are exposed only through explicit IUserManagementViewModel
 * members, so callers must use the interface type. The overview page passes them to its
 * user-management and connection-server adapters.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    internal class UserManagementViewModel : IUserManagementViewModel
    {
        private IPropertyAdapter m_LocalUserConfiguration;
        private IPropertyAdapter m_CentralUserConfiguration;

        private readonly IUmcUIAdaptersFactory m_UmcUIAdaptersFactory;

        IPropertyAdapter IUserManagementViewModel.EnableLocalUserManagementAdapter { get { return m_LocalUserConfiguration; } }
        IPropertyAdapter IUserManagementViewModel.EnableCentralUserManagementAdapter { get { return m_CentralUserConfiguration; } }

        #region Ctor

        internal UserManagementViewModel(IUmcUIAdaptersFactory umcUIAdaptersFactory)
        {
            // The factory must be stored before CreateUIPropertyAdapters runs, which reads it; a
            // null factory fails there with NullReferenceException.
            m_UmcUIAdaptersFactory = umcUIAdaptersFactory;
            CreateUIPropertyAdapters();
        }

        #endregion

        private void CreateUIPropertyAdapters()
        {
            m_LocalUserConfiguration = m_UmcUIAdaptersFactory.Create("LocalUserConfiguration");
            m_CentralUserConfiguration = m_UmcUIAdaptersFactory.Create("CentralUserConfiguration");
        }

    }
}
