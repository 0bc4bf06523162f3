/*
 * Collects string constants that name attributes of an I-device's virtual submodules, so callers
 * share one spelling of each key.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Names of attributes of the virtual submodules of an I-device.</summary>
    public static class HwcnBasicsConstants
    {
        /// <summary>
        /// Each value equals its identifier and is the key as stored, so changing a value changes
        /// which attribute every caller reaches.
        /// </summary>
        public const string AMCommunicationType = "AMCommunicationType";

        public const string PnVirtualIDeviceMandatory = "PnVirtualIDeviceMandatory";

        public const string PnVirtualSubmoduleGuiForwardIoType = "PnVirtualSubmoduleGuiForwardIoType";

        public const string PnVirtualSubmoduleGuiForwardIoTypeStorage = "PnVirtualSubmoduleGuiForwardIoTypeStorage";

        public const string PnIoIDevicePROFIEnergySupported = "PnIoIDevicePROFIEnergySupported";

        public const string PnVirtualMixSubmodulesSupported = "PnVirtualMixSubmodulesSupported";
    }
}
