/*
 * Reuses the ASOM_v04 S7Timers transformer and sets its Parent to a new ControllerArea when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class S7Timers : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.S7Timers
    {
        public S7Timers()
        {
            this.Parent = new ControllerArea();
        }
    }
}
