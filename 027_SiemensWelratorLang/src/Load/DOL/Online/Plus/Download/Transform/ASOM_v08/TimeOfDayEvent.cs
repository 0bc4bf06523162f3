/*
 * Inherits ASOM_v07.TimeOfDayEvent; Parent becomes ASOM_v08.SWEventDefinition, since
 * current-namespace types take precedence over the ASOM_v07 using directive.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class TimeOfDayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.TimeOfDayEvent
  {
    public TimeOfDayEvent()
    {
      Parent = new SWEventDefinition();
    }
  }
}
