/*
 * Nine read-only adapters for an overview wizard page: status values for the master secret, Oms
 * communication, PLC protection, legacy PLC protection, user management and authentication. Three
 * further UI adapters show the user-management connection server's address, state and server ID.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces
{
    interface IOverViewUmcWizardPageViewModel
    {
        IPropertyAdapter MasterSecretStatusPropertyAdapter { get; }
        IPropertyAdapter OmsCommunicationStatusPropertyAdapter { get; }
        IPropertyAdapter PlcProtectionStatusPropertyAdapter { get; }
        IPropertyAdapter UserManagementStatusPropertyAdapter { get; }
        IPropertyAdapter UserManagementConnectionServerAddressUiPropertyAdapter { get; }
        IPropertyAdapter UserManagementConnectionStateUiPropertyAdapter { get; }
        IPropertyAdapter UserManagementConnectionServerIdUiPropertyAdapter { get; }
        IPropertyAdapter AuthenticationStatusPropertyAdapter { get; }
        IPropertyAdapter LegacyPlcProtectionStatusPropertyAdapter { get; }
    }
}
