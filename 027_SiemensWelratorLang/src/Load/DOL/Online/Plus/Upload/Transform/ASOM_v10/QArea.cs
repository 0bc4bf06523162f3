/*
 * ASOM_v10 QArea, derived from ASOM_v09; its Parent is a new ControllerArea.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class QArea : ASOM_v09.QArea
    {
        public QArea() {
            Parent = new ControllerArea(); }
    }
}
