/*
 * Keeps the ASOM_v04 S7Counters behaviour and sets Parent to a ControllerArea named "S7Counters".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class S7Counters : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.S7Counters
    {
        public S7Counters()
        {
            Parent = new ControllerArea("S7Counters");
        }
    }
}
