using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.UsingData
{
    /// <summary>
    /// "Using data" of an I-device: transfer modules of its virtual I-device that forward the IO data of real
    /// submodules, which the frames of the I-device then carry.
    /// </summary>
    internal static class PnIoUsingDataUtility
    {
        /// <summary>Notes in the frame calculation input whether the virtual I-device plugs transfer modules (using data).</summary>
        public static void SetUsingDataPlugProperties(IConfigBase virtualIDevice, ParamObjectRefreshSlcInput slcParam)
        {
            if (slcParam == null)
            {
                return;
            }
            slcParam.HasUsingData = virtualIDevice != null
                && (NavigationUtilities.GetVirtualSubmodules(virtualIDevice)?.Any(AttributeUtilities.PnIoIsTransferModule) ?? false);
        }
    }
}
