/*
 * Reuses the ASOM_v04 ProgramCycleOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ProgramCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ProgramCycleOB
    {
        public ProgramCycleOB()
        {
            this.Parent = new OB();
        }
    }
}
