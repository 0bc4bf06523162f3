/*
 * ASOM_v10 IArea; Parent is a new ControllerArea, as for QArea and MArea.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class IArea : ASOM_v09.IArea
    {
        public IArea() {
            Parent = new ControllerArea(); }
    }
}
