/*
 * ASOM_v10 ProcessEvent and ProcessEventOB, derived from ASOM_v09. Parent becomes a new
 * SWEventDefinition for the event and a new OB for the OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ProcessEvent : ASOM_v09.ProcessEvent
    {
        public ProcessEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class ProcessEventOB : ASOM_v09.ProcessEventOB
    {
        public ProcessEventOB() {
            Parent = new OB(); }
    }
}
