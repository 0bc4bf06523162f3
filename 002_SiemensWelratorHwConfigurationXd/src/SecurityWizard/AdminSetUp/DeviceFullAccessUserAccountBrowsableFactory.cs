/*
 * Factory that pairs a user model with a property container to make a new browsable row object on
 * each call. The container passed in is used as given, so whoever passes it decides whether rows
 * share one.
 */
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal class DeviceFullAccessUserAccountBrowsableFactory : IDeviceFullAccessUserAccountBrowsableFactory
    {
        IBrowsable IDeviceFullAccessUserAccountBrowsableFactory.CreateDeviceFullAccessUserAccountBrowsable(IUmcUserHwcnModel user, IDeviceUserBrowsablePropertyContainer browsablePropertyContainer)
        {
            return new DeviceFullAccessUserAccountBrowsable(user, browsablePropertyContainer);
        }
    }
}
