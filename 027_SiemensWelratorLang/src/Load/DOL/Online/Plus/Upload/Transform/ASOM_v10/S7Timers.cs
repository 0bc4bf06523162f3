/*
 * ASOM_v10 S7Timers, derived from ASOM_v09; its Parent is a new ControllerArea.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class S7Timers : ASOM_v09.S7Timers
    {
        public S7Timers() {
            Parent = new ControllerArea(); }
    }
}
