/*
 * ASOM_v10 S7Counters, derived from ASOM_v09; its Parent is a new ControllerArea.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class S7Counters : ASOM_v09.S7Counters
    {
        public S7Counters() {
            Parent = new ControllerArea(); }
    }
}
