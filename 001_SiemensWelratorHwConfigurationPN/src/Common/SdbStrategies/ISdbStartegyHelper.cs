/*
 * Declares a ushort vendor id lookup and two bool? exchange checks, the second also needing the
 * controller interface submodule; callers must handle null as a third result.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
    internal interface ISdbStartegyHelper
    {
        ushort GetVendorId(IConfigBase interfaceSubmodule);
        bool? IsExchangeWithoutMMCSupportedCp(IConfigObject interfaceSubmodule);
        bool? IsExchangeWithoutMMCSupportedPorts(IConfigObject interfaceSubmodule, IConfigObject controllerInterfaceSubmodule);
    }
}
