/*
 * Reuses the ASOM_v04 TimeOfDayOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class TimeOfDayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.TimeOfDayOB
    {
        public TimeOfDayOB()
        {
            this.Parent = new OB();
        }
    }
}
