/*
 * Collects, as const strings spelled like their identifiers, the attribute names used on the
 * I-device's virtual submodules and on its address mapping, so that callers refer to one shared
 * spelling of each name.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>Names of the attributes of the I-device's virtual submodules and address mapping (each name is its value).</summary>
    internal static class AttributeKeys
    {
        /// <summary>
        /// IDeviceTypeController reads this same text as a literal to decide whether the user may
        /// change a transfer area's type; it passes false as the default there.
        /// </summary>
        public const string AMAllowTypeChange = "AMAllowTypeChange";
        public const string AMCommunicationType = "AMCommunicationType";
        public const string InAddressRange = "InAddressRange";
        public const string IoType = "IoType";
        public const string IoTypeStorage = "IoTypeStorage";
        public const string Name = "Name";
        public const string OutAddressRange = "OutAddressRange";
        public const string PnAddressMappingNumber = "PnAddressMappingNumber";
        public const string PnAddressMappingUnit = "PnAddressMappingUnit";
        public const string PnIoAllowSlot0WithoutSubmodule1 = "PnIoAllowSlot0WithoutSubmodule1";
        public const string PnIoPowerOnToCommReady = "PnIoPowerOnToCommReady";
        public const string PnIoRouterTransferModuleRoutingTime = "PnIoRouterTransferModuleRoutingTime";
        public const string PnIoSharedDeviceSupported = "PnIoSharedDeviceSupported";
        public const string PnIsLocalVirtualIDevice = "PnIsLocalVirtualIDevice";
        public const string PnIsReverseDirectionVirtualSubmodule = "PnIsReverseDirectionVirtualSubmodule";
        /// <summary>
        /// IDeviceVirtualSubSlotController also reads this text as a literal and shows 0 when no
        /// virtual submodule is found, 0 being the default it passes for the attribute.
        /// </summary>
        public const string PnSubslotNumber = "PnSubslotNumber";
        public const string PnVirtualSubmoduleGuiForwardIoType = "PnVirtualSubmoduleGuiForwardIoType";
        public const string PositionNumber = "PositionNumber";
        public const string UICapabilities = "UICapabilities";
        public const string VirtualModuleType = "VirtualModuleType";
        public const string VirtualSubmoduleType = "VirtualSubmoduleType";
    }
}
