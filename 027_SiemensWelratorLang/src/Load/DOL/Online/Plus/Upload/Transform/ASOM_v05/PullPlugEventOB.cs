/*
 * Reuses the ASOM_v04 PullPlugEventOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class PullPlugEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.PullPlugEventOB
    {
        public PullPlugEventOB()
        {
            this.Parent = new OB();
        }
    }
}
