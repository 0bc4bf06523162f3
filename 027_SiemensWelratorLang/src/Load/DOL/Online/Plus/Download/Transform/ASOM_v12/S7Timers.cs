/*
 * Keeps inherited behaviour, setting Parent to a new ControllerArea identified by the string
 * "S7Timers".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class S7Timers : ASOM_v11.S7Timers {
        public S7Timers() {
            Parent = new ControllerArea("S7Timers");
        }
    }
}
