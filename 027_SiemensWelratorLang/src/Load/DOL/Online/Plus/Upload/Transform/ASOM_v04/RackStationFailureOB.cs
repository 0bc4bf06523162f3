/*
 * Gives the v04 RackStationFailureOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class RackStationFailureOB : ASOM_v03.RackStationFailureOB {
        public RackStationFailureOB() {
            Parent = new OB();
        }
    }
}
