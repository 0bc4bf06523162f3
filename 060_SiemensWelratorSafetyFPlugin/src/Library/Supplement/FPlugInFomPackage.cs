/*
 * Bundles supplement builders into an IFomPackage. It exposes the given builder sequence as passed
 * and contributes no FObject builders, so the package only adds supplements.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.FPlugin.Library.Supplement
{
  internal class FPlugInFomPackage : IFomPackage
  {
    public IEnumerable<IFSupplementBuilder> SupplementBuilders { get; }

    public IEnumerable<IFObjectBuilder<object>> FObjectBuilders => Enumerable.Empty<IFObjectBuilder<object>>();

    public FPlugInFomPackage(IEnumerable<IFSupplementBuilder> builders)
    {
      SupplementBuilders = builders;
    }
  }
}
