/*
 * Gives the v04 DiagnosticErrorOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class DiagnosticErrorOB : ASOM_v03.DiagnosticErrorOB {
        public DiagnosticErrorOB() {
            Parent = new OB();
        }
    }
}
