/*
 * Derives from ASOM_v10.DiagnosticErrorOB and sets Parent to a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class DiagnosticErrorOB : ASOM_v10.DiagnosticErrorOB
    {
        public DiagnosticErrorOB()
        {
            Parent = new OB();
        }
    }
}
