/*
 * Reuses the ASOM_v04 StatusEventOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class StatusEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.StatusEventOB
    {
        public StatusEventOB()
        {
            this.Parent = new OB();
        }
    }
}
