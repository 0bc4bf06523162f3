/*
 * Gives the v04 S7Timers a new v04 ControllerArea as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class S7Timers : ASOM_v03.S7Timers {
        public S7Timers() {
            Parent = new ControllerArea();
        }
    }
}
