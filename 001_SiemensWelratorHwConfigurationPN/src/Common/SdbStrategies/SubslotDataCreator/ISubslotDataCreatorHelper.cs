/*
 * Declares two per-submodule lookups: an int Pn subslot number and a uint submodule ident number.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator
{
    internal interface ISubslotDataCreatorHelper
    {
        int GetSubmodulesPnSubslotNumberFromCache(IConfigBase submodule);
        uint GetPnSubmoduleIdentNumber(IConfigBase submodule);
    }
}
