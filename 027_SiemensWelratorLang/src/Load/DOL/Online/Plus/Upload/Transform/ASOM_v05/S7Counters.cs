/*
 * Reuses the ASOM_v04 S7Counters transformer and sets its Parent to a new ControllerArea when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class S7Counters : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.S7Counters
    {
        public S7Counters()
        {
            this.Parent = new ControllerArea();
        }
    }
}
