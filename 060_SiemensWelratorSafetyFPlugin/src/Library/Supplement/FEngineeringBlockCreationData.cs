/*
 * Carries the IOfflineBlockBase from FEngineeringBlockBuilder's build-information step to
 * CreateInstance, which wraps it.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ReadOnly;

namespace Siemens.Welrator.Safety.FPlugin.Library.Supplement
{
  internal class FEngineeringBlockCreationData
  {
    public IOfflineBlockBase BlockBase { get; }

    public FEngineeringBlockCreationData(IOfflineBlockBase blockBase)
    {
      BlockBase = blockBase;
    }
  }
}
