using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Services.Utilities.Common.BusinessLogic.TSN.Constants
{
    /// <summary>
    /// The inputs of a device's TSN stream data block (the 0x310B dataset); the method "GetTsnStreamDataBlock"
    /// takes them as arguments named after these members.
    /// </summary>
    public struct TsnStreamDataBlockStruct
    {
        /// <summary>The interface submodule of the IO device.</summary>
        public IConfigBase DeviceInterfaceSubmodule { get; set; }

        /// <summary>The interface submodule of the device's IO controller.</summary>
        public IConfigBase IoControllerInterfaceSubmodule { get; set; }
    }
}
