/*
 * Inherits ASOM_v07.SWObject and sets Parent to ASObjectES; ASOM_v08.PlcContentInfo uses this
 * class as its own Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class SWObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.SWObject
  {
    public SWObject()
    {
      Parent = new ASObjectES();
    }
  }
}
