/*
 * Reuses the ASOM_v04 TimeDelayOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class TimeDelayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.TimeDelayOB
    {
        public TimeDelayOB()
        {
            this.Parent = new OB();
        }
    }
}
