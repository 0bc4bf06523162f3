/*
 * Gives the v04 TimeOfDayOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class TimeOfDayOB : ASOM_v03.TimeOfDayOB {
        public TimeOfDayOB() {
            Parent = new OB();
        }
    }
}
