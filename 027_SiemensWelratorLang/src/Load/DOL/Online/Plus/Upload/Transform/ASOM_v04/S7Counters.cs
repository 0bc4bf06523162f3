/*
 * Gives the v04 S7Counters a new v04 ControllerArea as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class S7Counters : ASOM_v03.S7Counters {
        public S7Counters() {
            Parent = new ControllerArea();
        }
    }
}
