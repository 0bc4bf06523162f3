/*
 * Declares what the administrator setup view binds to: the grid root of the device's full-access
 * users and the select-or-add button's adapter.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IAdministratorSetUpViewModel
    {
        IDeviceFullAccessUserGridBrowsable DeviceUserAccountRootBrowsable { get; }

        IPropertyAdapter SelectOrAddUserButtonAdapter { get; }
    }
}
