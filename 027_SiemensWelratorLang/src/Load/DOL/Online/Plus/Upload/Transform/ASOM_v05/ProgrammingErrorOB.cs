/*
 * Reuses the ASOM_v04 ProgrammingErrorOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ProgrammingErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ProgrammingErrorOB
    {
        public ProgrammingErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
