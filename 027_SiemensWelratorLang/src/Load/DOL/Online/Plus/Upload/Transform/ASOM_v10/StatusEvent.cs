/*
 * ASOM_v10 StatusEvent and StatusEventOB, derived from ASOM_v09. Their Parents are a new
 * SWEventDefinition and a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class StatusEvent : ASOM_v09.StatusEvent
    {
        public StatusEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class StatusEventOB : ASOM_v09.StatusEventOB
    {
        public StatusEventOB() {
            Parent = new OB(); }
    }
}
