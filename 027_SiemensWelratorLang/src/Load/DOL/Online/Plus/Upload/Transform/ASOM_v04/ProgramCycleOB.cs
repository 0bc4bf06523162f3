/*
 * Gives the v04 ProgramCycleOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ProgramCycleOB : ASOM_v03.ProgramCycleOB {
        public ProgramCycleOB() {
            Parent = new OB();
        }
    }
}
