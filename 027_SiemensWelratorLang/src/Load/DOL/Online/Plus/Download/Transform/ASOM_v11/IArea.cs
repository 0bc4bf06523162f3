/*
 * Derives from ASOM_v10.IArea; its Parent is a new ControllerArea named "IArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class IArea : ASOM_v10.IArea
    {
        public IArea()
        {
            Parent = new ControllerArea("IArea");
        }
    }
}
