/*
 * Two bindable adapters, one to enable local and one to enable central user management.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces
{
    interface IUserManagementViewModel
    {
        IPropertyAdapter EnableLocalUserManagementAdapter { get; }
        IPropertyAdapter EnableCentralUserManagementAdapter { get; }
    }
}
