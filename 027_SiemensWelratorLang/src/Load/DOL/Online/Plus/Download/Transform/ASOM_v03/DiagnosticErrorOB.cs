/*
 * Extends the ASOM_v02 transformation of the same name and only sets a new OB as its parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class DiagnosticErrorOB : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.DiagnosticErrorOB
    {
        public DiagnosticErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
