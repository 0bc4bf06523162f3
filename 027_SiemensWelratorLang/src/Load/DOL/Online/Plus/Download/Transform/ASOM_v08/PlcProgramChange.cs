/*
 * Inherits ASOM_v07.PlcProgramChange unchanged apart from a constructor that sets Parent to a new
 * ASObjectSimple instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class PlcProgramChange : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.PlcProgramChange
  {
    public PlcProgramChange() { Parent = new ASObjectSimple(); }
  }
}
