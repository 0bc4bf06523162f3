/*
 * Keeps the v02 time-of-day OB transform and only sets Parent to a new OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

internal class TimeOfDayOB : ASOM_v02.TimeOfDayOB
{
  public TimeOfDayOB() => Parent = new OB();
}
