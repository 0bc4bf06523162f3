/*
 * Gives the v04 IArea a new v04 ControllerArea as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class IArea : ASOM_v03.IArea {
        public IArea() {
            Parent = new ControllerArea();
        }
    }
}
