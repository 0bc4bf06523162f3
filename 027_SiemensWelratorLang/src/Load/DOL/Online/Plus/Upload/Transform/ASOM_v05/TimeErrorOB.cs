/*
 * Reuses the ASOM_v04 TimeErrorOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class TimeErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.TimeErrorOB
    {
        public TimeErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
