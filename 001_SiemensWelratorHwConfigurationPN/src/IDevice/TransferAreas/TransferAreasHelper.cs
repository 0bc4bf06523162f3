using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>Helpers of the transfer areas of an I-device.</summary>
    internal static class TransferAreasHelper
    {
        /// <summary>The direction of the transfer area's data, by its IO type ("IoType"): input, output, else unknown.</summary>
        internal static IDeviceTransferAreaIoType GetIoTypeOfTransferArea(ICoreObject transferArea)
        {
            switch (transferArea == null ? IoType.None : IDeviceUtility.GetIoType(transferArea.GetConfigObject()))
            {
                case IoType.Input:
                    return IDeviceTransferAreaIoType.Input;
                case IoType.Output:
                    return IDeviceTransferAreaIoType.Output;
                default:
                    return IDeviceTransferAreaIoType.Unknown;
            }
        }
    }
}
