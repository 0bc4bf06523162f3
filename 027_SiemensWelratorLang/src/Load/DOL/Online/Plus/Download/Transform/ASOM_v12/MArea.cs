/*
 * Keeps inherited behaviour, setting Parent to a new ControllerArea named by the string "MArea".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class MArea : ASOM_v11.MArea {
        public MArea() {
            Parent = new ControllerArea("MArea");
        }
    }
}
