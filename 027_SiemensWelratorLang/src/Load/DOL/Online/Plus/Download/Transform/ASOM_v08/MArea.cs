/*
 * Inherits ASOM_v07.MArea and only sets Parent, at construction, to a new ControllerArea built
 * from the text "MArea".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class MArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.MArea
  {
    public MArea()
    {
      Parent = new ControllerArea("MArea");
    }
  }
}
