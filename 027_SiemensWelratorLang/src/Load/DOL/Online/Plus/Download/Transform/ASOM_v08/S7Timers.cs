/*
 * Inherits ASOM_v07.S7Timers and only sets Parent, at construction, to a ControllerArea built from
 * the text "S7Timers".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class S7Timers : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.S7Timers
  {
    public S7Timers()
    {
      Parent = new ControllerArea("S7Timers");
    }
  }
}
