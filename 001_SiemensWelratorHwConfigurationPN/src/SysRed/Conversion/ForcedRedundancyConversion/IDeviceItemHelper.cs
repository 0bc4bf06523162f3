/*
 * IInterfaceSubmoduleHelper extends IDeviceItemHelper, so one implementation answers both the
 * interface submodule test and the S2 support test.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal interface IDeviceItemHelper
    {
        bool IsInterfaceSubmodule(ICoreObject deviceItem);
    }

    internal interface IInterfaceSubmoduleHelper: IDeviceItemHelper
    {
        /// <summary>
        /// This takes an IConfigBase, while IsInterfaceSubmodule takes an ICoreObject.
        /// </summary>
        bool IsS2Supported(IConfigBase interfaceSubmodule);
    }
}
