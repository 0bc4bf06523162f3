/*
 * ASOM_v10 TransformationEvent and TransformationOB, derived from ASOM_v09. Parent becomes a new
 * SWEventDefinition for the event and a new OB for the OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class TransformationEvent : ASOM_v09.TransformationEvent
    {
        public TransformationEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class TransformationOB : ASOM_v09.TransformationOB
    {
        public TransformationOB() {
            Parent = new OB(); }
    }
}
