/*
 * ASOM_v10 LookAheadEvent and LookAheadOB, derived from ASOM_v09. The event gets a new
 * SWEventDefinition as Parent and the OB a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class LookAheadEvent : ASOM_v09.LookAheadEvent
    {
        public LookAheadEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class LookAheadOB : ASOM_v09.LookAheadOB
    {
        public LookAheadOB() {
            Parent = new OB(); }
    }
}
