/*
 * The ASOM_v07 time-of-day event transformer reuses the ASOM_v06 behaviour and is chained to this
 * namespace's SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class TimeOfDayEvent : ASOM_v06.TimeOfDayEvent
    {
        public TimeOfDayEvent()
        {
            Parent = new SWEventDefinition();
        }
    }
}
