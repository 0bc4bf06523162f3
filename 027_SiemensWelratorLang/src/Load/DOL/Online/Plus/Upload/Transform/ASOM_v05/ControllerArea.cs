/*
 * Reuses the ASOM_v04 ControllerArea transformer and sets its Parent to a new DataInterface when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ControllerArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ControllerArea
    {
        public ControllerArea()
        {
            this.Parent = new DataInterface();
        }
    }
}
