/*
 * Inherits ASOM_v07.S7Counters and only sets Parent, at construction, to a new ControllerArea
 * built from the text "S7Counters".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class S7Counters : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.S7Counters
  {
    public S7Counters()
    {
      Parent = new ControllerArea("S7Counters");
    }
  }
}
