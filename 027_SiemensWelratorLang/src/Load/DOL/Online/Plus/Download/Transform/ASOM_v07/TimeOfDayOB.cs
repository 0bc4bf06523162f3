/*
 * The ASOM_v07 time-of-day OB transformer reuses the ASOM_v06 behaviour and delegates to this
 * namespace's OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class TimeOfDayOB : ASOM_v06.TimeOfDayOB
    {
        public TimeOfDayOB()
        {
            Parent = new OB();
        }
    }
}
