/*
 * Extends the v03 S7Timers and sets Parent to a v04 ControllerArea created with the area name
 * "S7Timers".
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class S7Timers : In.S7Timers
    {
        public S7Timers()
        {
            this.Parent = new ControllerArea("S7Timers");
        }
    }
}
