/*
 * ASOM_v10 SynchronousCycleEvent and SynchronousCycleOB, derived from ASOM_v09. The event's Parent
 * is a new SWEventDefinition and the OB's a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class SynchronousCycleEvent : ASOM_v09.SynchronousCycleEvent
    {
        public SynchronousCycleEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class SynchronousCycleOB : ASOM_v09.SynchronousCycleOB
    {
        public SynchronousCycleOB() {
            Parent = new OB(); }
    }
}
