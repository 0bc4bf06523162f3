/*
 * Registers an Acf singleton that adds no behavior of its own and only passes its info object to
 * the base constructor.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    [Acf("AcfPnHeadmoduleConsistency", 10, 5, 0, 0)]
    public class AcfPnHeadmoduleConsistency : AcfSingletonBase
    {
        public AcfPnHeadmoduleConsistency(IAcfInfo acfInfo) : base(acfInfo)
        {
        }
    }
}
