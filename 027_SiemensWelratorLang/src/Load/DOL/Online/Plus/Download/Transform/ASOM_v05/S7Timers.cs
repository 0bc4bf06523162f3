/*
 * Inherits the ASOM_v04 S7Timers and sets Parent to a ControllerArea created with the name
 * "S7Timers".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class S7Timers : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.S7Timers
    {
        public S7Timers()
        {
            Parent = new ControllerArea("S7Timers");
        }
    }
}
