/*
 * Gives the v04 ProgrammingErrorOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ProgrammingErrorOB : ASOM_v03.ProgrammingErrorOB {
        public ProgrammingErrorOB() {
            Parent = new OB();
        }
    }
}
