/*
 * Gives the v04 ProcessEventOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ProcessEventOB : ASOM_v03.ProcessEventOB {
        public ProcessEventOB() {
            Parent = new OB();
        }
    }
}
