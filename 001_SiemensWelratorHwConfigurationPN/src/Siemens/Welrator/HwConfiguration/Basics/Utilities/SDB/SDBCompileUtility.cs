using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.SDB
{
    /// <summary>The SDB strategy (the ACF that gives the system data of a PROFINET device) of an interface.</summary>
    public static class SDBCompileUtility
    {
        public static IPnDeviceSdbStrategy GetSDBStrategy(IConfigObject interfaceSubmodule)
        {
            return GetSDBStrategy(interfaceSubmodule, false);
        }

        /// <summary>
        /// The interface's SDB strategy; for the local side of an I-device (<paramref name="isLocalDevice"/>) the one of
        /// its local virtual I-device when that has one. Null when the object has none.
        /// </summary>
        public static IPnDeviceSdbStrategy GetSDBStrategy(IConfigObject interfaceSubmodule, bool isLocalDevice)
        {
            if (interfaceSubmodule == null)
            {
                return null;
            }
            if (isLocalDevice)
            {
                IConfigObject virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
                if (virtualIDevice?.AcfManager?.GetSingleAcfByInterface(typeof(IPnDeviceSdbStrategy)) is IPnDeviceSdbStrategy local)
                {
                    return local;
                }
            }
            return interfaceSubmodule.AcfManager?.GetSingleAcfByInterface(typeof(IPnDeviceSdbStrategy)) as IPnDeviceSdbStrategy;
        }
    }
}
