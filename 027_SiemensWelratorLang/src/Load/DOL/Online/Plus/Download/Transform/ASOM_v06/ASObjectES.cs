/*
 * Keeps the ASOM_v05 ASObjectES transform unchanged except that the constructor sets Parent to a
 * new ASObjectSimple, replacing any Parent the base constructor assigned.
 */
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
  internal class ASObjectES : ASOM_v05.ASObjectES
  {
    public ASObjectES()
    {
      Parent = new ASObjectSimple();
    }
  }
}
