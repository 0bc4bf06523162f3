namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.PnPnCoupler;

    /// <summary>
    /// The upload rucksack of the I-device of a PN/PN coupler interface (in the format of
    /// <see cref="UploadProxyRucksackHelper"/>): the coupler's virtual I-device and its name of station.
    /// </summary>
    internal static class UploadPnPnCouplerRucksackHelper
    {
        /// <summary>Empty where the interface is no PN/PN coupler's or has no virtual I-device.</summary>
        internal static string Pack(IConfigBase interfaceSubmodule)
        {
            if (!PnPnCouplerNavigation.IsPnPnCouplerInterface(interfaceSubmodule))
            {
                return string.Empty;
            }
            IConfigObject virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            if (virtualIDevice == null)
            {
                return string.Empty;
            }
            return UploadProxyRucksackHelper.Write(new Dictionary<string, string>
            {
                { "Name", AttributeUtilities.GetName(virtualIDevice) },
                { "PnNameOfStation", interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnNameOfStation", new AttributeAccessCode(), string.Empty) }
            });
        }
    }
}
