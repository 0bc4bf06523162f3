/*
 * Reuses the ASOM_v04 RackStationFailureOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class RackStationFailureOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.RackStationFailureOB
    {
        public RackStationFailureOB()
        {
            this.Parent = new OB();
        }
    }
}
