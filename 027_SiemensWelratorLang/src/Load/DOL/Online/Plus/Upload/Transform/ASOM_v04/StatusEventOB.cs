/*
 * Gives the v04 StatusEventOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class StatusEventOB : ASOM_v03.StatusEventOB {
        public StatusEventOB() {
            Parent = new OB();
        }
    }
}
