/*
 * ASOM_v10 TimeOfDayEvent and TimeOfDayOB, derived from ASOM_v09. The event's Parent is a new
 * SWEventDefinition and the OB's a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class TimeOfDayEvent : ASOM_v09.TimeOfDayEvent
    {
        public TimeOfDayEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class TimeOfDayOB : ASOM_v09.TimeOfDayOB
    {
        public TimeOfDayOB() {
            Parent = new OB(); }
    }
}
