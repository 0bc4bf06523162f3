/*
 * Gives the v04 MArea a new v04 ControllerArea as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class MArea : ASOM_v03.MArea {
        public MArea() {
            Parent = new ControllerArea();
        }
    }
}
