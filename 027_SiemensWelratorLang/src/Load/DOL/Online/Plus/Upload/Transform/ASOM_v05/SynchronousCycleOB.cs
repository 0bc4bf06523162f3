/*
 * Reuses the ASOM_v04 SynchronousCycleOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class SynchronousCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.SynchronousCycleOB
    {
        public SynchronousCycleOB()
        {
            this.Parent = new OB();
        }
    }
}
