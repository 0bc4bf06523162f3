/*
 * Gives the v04 PullPlugEventOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class PullPlugEventOB : ASOM_v03.PullPlugEventOB {
        public PullPlugEventOB() {
            Parent = new OB();
        }
    }
}
