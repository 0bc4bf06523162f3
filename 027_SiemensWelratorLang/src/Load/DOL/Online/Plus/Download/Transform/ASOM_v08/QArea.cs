/*
 * Inherits ASOM_v07.QArea and only sets Parent, at construction, to a new ControllerArea built
 * from the text "QArea".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class QArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.QArea
  {
    public QArea()
    {
      Parent = new ControllerArea("QArea");
    }
  }
}
