/*
 * Gives the v04 DiagnosticError a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class DiagnosticError : ASOM_v03.DiagnosticError {
        public DiagnosticError() {
            Parent = new SWEventDefinition();
        }
    }
}
