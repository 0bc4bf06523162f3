/*
 * ASOM_v10 TimeDelayEvent and TimeDelayOB, derived from ASOM_v09. The event gets a new
 * SWEventDefinition as Parent and the OB a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class TimeDelayEvent : ASOM_v09.TimeDelayEvent
    {
        public TimeDelayEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class TimeDelayOB : ASOM_v09.TimeDelayOB
    {
        public TimeDelayOB() {
            Parent = new OB(); }
    }
}
