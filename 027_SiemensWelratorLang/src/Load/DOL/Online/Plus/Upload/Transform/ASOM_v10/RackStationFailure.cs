/*
 * ASOM_v10 RackStationFailure and RackStationFailureOB, derived from ASOM_v09. The event's Parent
 * is a new SWEventDefinition and the OB's a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class RackStationFailure : ASOM_v09.RackStationFailure
    {
        public RackStationFailure() {
            Parent = new SWEventDefinition(); }
    }

    internal class RackStationFailureOB : ASOM_v09.RackStationFailureOB
    {
        public RackStationFailureOB() {
            Parent = new OB(); }
    }
}
