/*
 * The ASOM_v07 S7Timers transformer reuses the ASOM_v06 behaviour with a ControllerArea parent
 * named "S7Timers".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class S7Timers : ASOM_v06.S7Timers
    {
        public S7Timers()
        {
            Parent = new ControllerArea("S7Timers");
        }
    }
}
