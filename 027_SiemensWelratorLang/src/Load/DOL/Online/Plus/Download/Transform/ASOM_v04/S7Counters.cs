/*
 * Extends the v03 S7Counters and sets Parent to a v04 ControllerArea created with the area name
 * "S7Counters".
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class S7Counters : In.S7Counters
    {
        public S7Counters()
        {
            this.Parent = new ControllerArea("S7Counters");
        }
    }
}
