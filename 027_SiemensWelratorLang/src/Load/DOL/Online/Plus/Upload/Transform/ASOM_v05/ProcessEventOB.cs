/*
 * Reuses the ASOM_v04 ProcessEventOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ProcessEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ProcessEventOB
    {
        public ProcessEventOB()
        {
            this.Parent = new OB();
        }
    }
}
