/*
 * Reuses the ASOM_v04 QArea transformer and sets its Parent to a new ControllerArea when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class QArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.QArea
    {
        public QArea()
        {
            this.Parent = new ControllerArea();
        }
    }
}
