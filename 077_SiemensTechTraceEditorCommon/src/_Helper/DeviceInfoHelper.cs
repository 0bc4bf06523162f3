/*
 * Answers whether a device belongs to an H-system by asking the loaded H-system information
 * service about the device's parent object. The service is unloaded in a finally block, so it is
 * released even when GetParent or IsHSystem throws.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class DeviceInfoHelper : IDeviceInfoHelper
    {
        private static IDeviceInfoHelper s_Instance;

        public static IDeviceInfoHelper Instance => s_Instance ?? (s_Instance = new DeviceInfoHelper());


        private DeviceInfoHelper()
        {
        }

        public bool IsRHDevice(IWorkingContext workingContext, ICoreObject deviceCoreObject)
        {

            bool isRHDevice;
            IHSystemInformation hSystemInformation = BusinessLogicHelper.LoadDlc<IHSystemInformation>(workingContext.DlcManager, DlcServiceId.HSystemInformation, true);
            try
            {
                var rackCoreObject = deviceCoreObject.GetParent();
                isRHDevice = hSystemInformation.IsHSystem(rackCoreObject);
            }
            finally
            {
                workingContext.DlcManager.Unload((IDlc)hSystemInformation);
            }

            return isRHDevice;
        }
    }
}
