/*
 * Extension entry point that runs the FLD cross-reference check on a network. A missing
 * configuration is replaced by the defaults, so all check steps run and repair stays off.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.FLD
{
  internal static class FLDXRefCheckExtensionForFldNet
  {
    public static IXRefCheckResult CheckXRefForFLDNet(this IFLDNet net, BaseXRefCheckConfiguration config = null)
    {
      if (config == null)
        config = new BaseXRefCheckConfiguration();
      return FLDXRefCheck.Check(net, config);
    }
  }
}
