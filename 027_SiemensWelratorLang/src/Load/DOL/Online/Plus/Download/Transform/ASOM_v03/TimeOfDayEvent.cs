/*
 * Keeps the v02 time-of-day event transform and only sets Parent to a new SWEventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

internal class TimeOfDayEvent : ASOM_v02.TimeOfDayEvent
{
  public TimeOfDayEvent() => this.Parent = new SWEventDefinition();
}
