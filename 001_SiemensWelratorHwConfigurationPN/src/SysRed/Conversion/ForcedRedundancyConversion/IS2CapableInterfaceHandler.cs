/*
 * Adds an attribute to an S2-capable interface given as a config object.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal interface IS2CapableInterfaceHandler
    {
        void AddAttributeToNormConformInterface(IConfigBase s2CapableInterface);
    }
}
