/*
 * Derives the v09 IArea from ASOM_v08 and sets its Parent to a ControllerArea created with the
 * name "IArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class IArea : ASOM_v08.IArea
    {
        public IArea()
        {
            this.Parent = new ControllerArea("IArea");
        }
    }
}
