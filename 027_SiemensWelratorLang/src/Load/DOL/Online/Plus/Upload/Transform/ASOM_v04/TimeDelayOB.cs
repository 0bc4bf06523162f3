/*
 * Gives the v04 TimeDelayOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class TimeDelayOB : ASOM_v03.TimeDelayOB {
        public TimeDelayOB() {
            Parent = new OB();
        }
    }
}
