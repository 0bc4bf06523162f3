/*
 * ASOM_v10 PullPlugEvent and PullPlugEventOB, derived from ASOM_v09. Parent becomes a new
 * SWEventDefinition or a new OB respectively.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class PullPlugEvent : ASOM_v09.PullPlugEvent
    {
        public PullPlugEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class PullPlugEventOB : ASOM_v09.PullPlugEventOB
    {
        public PullPlugEventOB() {
            Parent = new OB(); }
    }
}
