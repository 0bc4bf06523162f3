/*
 * View model for the administrator setup page. It keeps the PLC core object and the button adapter
 * given at construction, and it builds the grid's root browsable whenever that browsable is
 * requested.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp.ViewModel
{
    internal class AdministratorSetUpViewModel :IAdministratorSetUpViewModel
    {
        private readonly ICoreObject m_Plc;
        private readonly IPropertyAdapter m_SelectOrAddUserButtonAdapter;

        internal AdministratorSetUpViewModel(
            ICoreObject plc,
            IPropertyAdapter selectOrAddUserButtonAdapter
            )
        {
            m_Plc = plc;
            m_SelectOrAddUserButtonAdapter = selectOrAddUserButtonAdapter;
        }

        IDeviceFullAccessUserGridBrowsable IAdministratorSetUpViewModel.DeviceUserAccountRootBrowsable
        {
            get { return GetDeviceUserAccountRootBrowsable(); }
        }

        IPropertyAdapter IAdministratorSetUpViewModel.SelectOrAddUserButtonAdapter
        {
            get { return m_SelectOrAddUserButtonAdapter; }
        }

        /// <summary>
        /// Runs on every read of DeviceUserAccountRootBrowsable. A fresh wrapper factory picks the
        /// UMC or local-user wrapper, and that wrapper's full-access users go to the grid along
        /// with new container and row factories. Each read therefore queries the configuration anew
        /// and returns a new object.
        /// </summary>
        private IDeviceFullAccessUserGridBrowsable GetDeviceUserAccountRootBrowsable()
        {
            IUmacConfigurationWrapperFactory configurationWrapperFactory = new UmacConfigurationWrapperFactory(m_Plc, new UmcUserHwcnModelFactory());
            return new Plugins.View.AdminSetupPage.Controls.DeviceFullAccessUserAccountGridBrowsable(
                configurationWrapperFactory.CreateUmacConfigurationWrapper().GetUsersWithFullAccessRights(),
                new DeviceUserBrowsablePropertyContainerFactory(),
                new DeviceFullAccessUserAccountBrowsableFactory());
        }
    }
}
