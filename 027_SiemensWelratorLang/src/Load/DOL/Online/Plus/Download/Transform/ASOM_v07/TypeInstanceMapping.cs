/*
 * Keeps the ASOM_v06 TypeInstanceMapping transform and only sets Parent to a new SWObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
  internal class TypeInstanceMapping : ASOM_v06.TypeInstanceMapping
  {
    public TypeInstanceMapping()
    {
      Parent = new SWObject();
    }
  }
}
