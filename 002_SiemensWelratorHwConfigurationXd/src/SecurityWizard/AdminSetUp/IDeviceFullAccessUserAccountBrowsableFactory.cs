/*
 * Declares a factory that turns one user model and a property container into a browsable entry for
 * the device's full-access users.
 */
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IDeviceFullAccessUserAccountBrowsableFactory
    {
        IBrowsable CreateDeviceFullAccessUserAccountBrowsable(IUmcUserHwcnModel user, IDeviceUserBrowsablePropertyContainer browsablePropertyContainer);
    }
}
