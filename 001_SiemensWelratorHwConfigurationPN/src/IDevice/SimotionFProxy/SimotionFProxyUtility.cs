using System;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SimotionFProxy
{
    /// <summary>Helpers of the F-proxy I-device of a drive: the drive's submodules the F-proxy transfers the data of.</summary>
    internal static class SimotionFProxyUtility
    {
        /// <summary>Whether the drive submodule is a PROFINET telegram (its subtype names a telegram).</summary>
        internal static bool IsProfinetTelegram(IConfigBase driveSubmodule)
        {
            string subtype = Subtype.Get(driveSubmodule)?.SubType ?? string.Empty;
            return subtype.IndexOf("Telegram", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>The address object of the IO type of the drive submodule, or null.</summary>
        internal static IPropertyContainer GetAddressObject(ICoreObject driveSubmodule, AttributeValues.IoType ioType)
        {
            return driveSubmodule == null ? null
                : AddressUtility.GetAllAddressesChecked(driveSubmodule).FirstOrDefault(address => address.GetIoType() == ioType);
        }
    }
}
