/*
 * Gives the v04 TimeErrorOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class TimeErrorOB : ASOM_v03.TimeErrorOB {
        public TimeErrorOB() {
            Parent = new OB();
        }
    }
}
