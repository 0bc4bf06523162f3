/*
 * Reuses the ASOM_v04 IArea transformer and sets its Parent to a new ControllerArea when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class IArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.IArea
    {
        public IArea()
        {
            this.Parent = new ControllerArea();
        }
    }
}
