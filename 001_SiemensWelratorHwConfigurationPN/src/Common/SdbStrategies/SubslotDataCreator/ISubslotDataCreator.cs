/*
 * Declares building the ARConfigSubslotStruct for one submodule, with flags for a dummy submodule
 * and the APDU controller case, plus the interface submodule.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator
{
    internal interface ISubslotDataCreator
    {
        ARConfigSubslotStruct CreateSubslotData(IConfigBase submodule, bool dummySubmodule,
                                                                       bool bAPDUController, IConfigObject interfaceSubmodule);
    }
}
