using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Isochron;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>Finds the factory of the isochronous view of an IO system.</summary>
    public static class IsoIOSystemUtility
    {
        /// <summary>
        /// The factory of PROFINET IO systems for an IO system whose controller is a PROFINET interface; null for
        /// other objects and other IO systems.
        /// </summary>
        public static IIsoIOSystemFactory GetIsoIoSystemFactory(ICoreObject ioSystem, DeviceItemType deviceItemType)
        {
            IConfigObject ioSystemConfig = ioSystem?.GetConfigObject();
            if (ioSystemConfig == null || deviceItemType == null)
            {
                return null;
            }

            IConfigObject controllerInterface = NavigationUtilities.GetControllerOfIOSystem(ioSystemConfig);
            return controllerInterface != null && AttributeUtilities.IsPnInterfaceSubmodule(controllerInterface)
                ? new ProfinetIsoIOSystemFactory()
                : null;
        }
    }
}
