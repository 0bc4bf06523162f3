/*
 * Gives the v04 QArea a new v04 ControllerArea as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class QArea : ASOM_v03.QArea {
        public QArea() {
            Parent = new ControllerArea();
        }
    }
}
