/*
 * Decides whether a controller interface may connect to an IO device interface, and every model
 * lookup goes through the replaceable Helper. A null argument gives false. A device that is not
 * Profinet is accepted, and so is one whose head module has no redundant partner. Otherwise the
 * controller's head module must have a redundant partner too.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy.ConnectionSupported;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.ConnectionSupported
{
    [DlcServiceId("Siemens.Simatic.HwConfiguration.PNFunctions.SysRed.ConnectionSupported.ConnectionSupportedChecker")]
    internal class ConnectionSupportedChecker : IConnectionSupportedChecker
    {
        internal IConnectionSupportedCheckerHelper Helper { get; set; } = new ConnectionSupportedCheckerHelper();

        public bool IsConnectionSupported(ICoreObject controllerInterface, ICoreObject ioDeviceInterface)
        {
            if (controllerInterface == null)
            {
                return false;
            }

            if (ioDeviceInterface == null)
            {
                return false;
            }

            return ConnectionSupportedInternal(controllerInterface, ioDeviceInterface);
        }

        private bool ConnectionSupportedInternal(ICoreObject controllerInterface, ICoreObject ioDevice)
        {
            if (!Helper.IsProfinetModule(ioDevice))
            {
                return true;
            }

            var ioDeviceHeadModule = Helper.GetIoDeviceHeadModule(ioDevice);

            // Example: a device head with a partner and a controller head without one gives false;
            // if both have partners, the result is true.
            if (Helper.GetRedundantPartner(ioDeviceHeadModule) != null)
            {
                var controllerHeadModule = Helper.GetControllerHeadModule(controllerInterface);
                return Helper.GetRedundantPartner(controllerHeadModule) != null;
            }

            return true;
        }
    }
}
