/*
 * Reuses the ASOM_v04 DiagnosticError transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class DiagnosticError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.DiagnosticError
    {
        public DiagnosticError()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
