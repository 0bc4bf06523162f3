/*
 * Returns a new, empty property container on each call, so containers are never shared between
 * calls.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal class DeviceUserBrowsablePropertyContainerFactory : IDeviceUserBrowsablePropertyContainerFactory
    {
        public IDeviceUserBrowsablePropertyContainer CreateDeviceUserBrowsablePropertyContainer()
        {
            return new DeviceUserBrowsablePropertyContainer();
        }
    }
}
