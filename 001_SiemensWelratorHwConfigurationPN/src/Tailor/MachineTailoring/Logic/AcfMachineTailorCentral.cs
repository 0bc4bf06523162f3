/*
 * Registers AcfMachineTailorCentral as an ACF singleton, passing its info object straight to the
 * base class with no logic of its own.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.Logic
{
  [Acf("AcfMachineTailorCentral", 13, 0, 1, 0)]
  internal class AcfMachineTailorCentral : AcfSingletonBase
  {
    public AcfMachineTailorCentral(IAcfInfo acfInfo)
      : base(acfInfo)
    {
    }
  }
}
