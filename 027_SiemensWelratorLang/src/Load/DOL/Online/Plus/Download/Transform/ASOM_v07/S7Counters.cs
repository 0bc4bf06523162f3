/*
 * The ASOM_v07 S7Counters transformer keeps the ASOM_v06 behaviour. Its parent is a ControllerArea
 * built with the name "S7Counters".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class S7Counters : ASOM_v06.S7Counters
    {
        public S7Counters()
        {
            Parent = new ControllerArea("S7Counters");
        }
    }
}
