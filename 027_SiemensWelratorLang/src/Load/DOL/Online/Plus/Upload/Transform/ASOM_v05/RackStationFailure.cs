/*
 * Reuses the ASOM_v04 RackStationFailure transformer and sets its Parent to a new
 * SWEventDefinition when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class RackStationFailure : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.RackStationFailure
    {
        public RackStationFailure()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
