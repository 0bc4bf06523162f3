/*
 * Keeps inherited behaviour, setting Parent to a new ControllerArea identified by the string
 * "S7Counters".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class S7Counters : ASOM_v11.S7Counters {
        public S7Counters() {
            Parent = new ControllerArea("S7Counters");
        }
    }
}
