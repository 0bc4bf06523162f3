/*
 * Adds to DeviceItemHelper a check that reads an interface submodule's PnIoRedundantARSupported
 * attribute, with false as the fallback value; the access code is discarded. A null submodule
 * throws.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal class InterfaceSubmoduleHelper : DeviceItemHelper, IInterfaceSubmoduleHelper
    {
        public bool IsS2Supported(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoRedundantARSupported", new AttributeAccessCode(), false);
        }
    }
}
