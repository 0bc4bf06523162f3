/*
 * ASOM_v10 TechnologyEvent and TechnologyEventOB, derived from ASOM_v09. Parent becomes a new
 * SWEventDefinition or a new OB respectively.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class TechnologyEvent : ASOM_v09.TechnologyEvent
    {
        public TechnologyEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class TechnologyEventOB : ASOM_v09.TechnologyEventOB
    {
        public TechnologyEventOB() {
            Parent = new OB(); }
    }
}
