/*
 * Gives the v04 RackStationFailure a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class RackStationFailure : ASOM_v03.RackStationFailure {
        public RackStationFailure() {
            Parent = new SWEventDefinition();
        }
    }
}
