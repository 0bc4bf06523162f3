/*
 * Inherits ASOM_v07.SWEventDefinition and sets Parent to EventDefinition; ASOM_v08 event
 * transformers such as TimeOfDayEvent use it as Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class SWEventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.SWEventDefinition
  {
    public SWEventDefinition()
    {
      Parent = new EventDefinition();
    }
  }
}
