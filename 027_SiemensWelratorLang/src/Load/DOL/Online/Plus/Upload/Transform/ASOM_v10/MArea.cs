/*
 * ASOM_v10 MArea, derived from ASOM_v09; its Parent is a new ControllerArea.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class MArea : ASOM_v09.MArea
    {
        public MArea() {
            Parent = new ControllerArea(); }
    }
}
