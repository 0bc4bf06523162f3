/*
 * Reuses the ASOM_v04 DiagnosticErrorOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class DiagnosticErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.DiagnosticErrorOB
    {
        public DiagnosticErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
