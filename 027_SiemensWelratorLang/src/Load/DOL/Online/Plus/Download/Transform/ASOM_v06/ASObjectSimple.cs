/*
 * Keeps the ASOM_v05 ASObjectSimple transform but sets Parent to null, clearing any Parent the
 * base constructor assigned.
 */
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
  internal class ASObjectSimple : ASOM_v05.ASObjectSimple
  {
    public ASObjectSimple()
    {
      Parent = null;
    }
  }
}
