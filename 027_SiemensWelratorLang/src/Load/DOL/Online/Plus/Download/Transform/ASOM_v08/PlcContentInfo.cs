/*
 * Inherits ASOM_v07.PlcContentInfo, setting Parent to ASOM_v08.SWObject, whose own constructor in
 * turn sets Parent to ASObjectES.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class PlcContentInfo : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.PlcContentInfo
  {
    public PlcContentInfo() { Parent = new SWObject(); }
  }
}
