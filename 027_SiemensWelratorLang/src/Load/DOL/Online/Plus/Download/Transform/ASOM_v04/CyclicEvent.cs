/*
 * Extends the v03 cyclic event and sets Parent to the v04 SWEventDefinition, which chains on to
 * EventDefinition.
 */
using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class CyclicEvent : In.CyclicEvent
    {
        public CyclicEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
