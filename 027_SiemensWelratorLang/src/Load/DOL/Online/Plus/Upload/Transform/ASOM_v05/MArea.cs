/*
 * Reuses the ASOM_v04 MArea transformer and sets its Parent to a new ControllerArea when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class MArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.MArea
    {
        public MArea()
        {
            this.Parent = new ControllerArea();
        }
    }
}
