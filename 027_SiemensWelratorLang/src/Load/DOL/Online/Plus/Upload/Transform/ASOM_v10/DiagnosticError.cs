/*
 * ASOM_v10 DiagnosticError and DiagnosticErrorOB, derived from ASOM_v09. The event's Parent is a
 * new SWEventDefinition and the OB's a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class DiagnosticError : ASOM_v09.DiagnosticError
    {
        public DiagnosticError() {
            Parent = new SWEventDefinition(); }
    }

    internal class DiagnosticErrorOB : ASOM_v09.DiagnosticErrorOB
    {
        public DiagnosticErrorOB() {
            Parent = new OB(); }
    }
}
