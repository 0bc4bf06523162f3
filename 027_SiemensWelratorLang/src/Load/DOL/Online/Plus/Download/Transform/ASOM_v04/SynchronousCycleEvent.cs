/*
 * Extends the v03 synchronous cycle event and sets Parent to the v04 SWEventDefinition, whose own
 * parent is EventDefinition.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class SynchronousCycleEvent : In.SynchronousCycleEvent
    {
        public SynchronousCycleEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
