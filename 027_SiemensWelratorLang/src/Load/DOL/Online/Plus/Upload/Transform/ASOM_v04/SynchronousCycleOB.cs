/*
 * Gives the v04 SynchronousCycleOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class SynchronousCycleOB : ASOM_v03.SynchronousCycleOB {
        public SynchronousCycleOB() {
            Parent = new OB();
        }
    }
}
