/*
 * The ASOM_v07 synchronous cycle event transformer reuses the ASOM_v06 behaviour and is chained to
 * this namespace's SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class SynchronousCycleEvent : ASOM_v06.SynchronousCycleEvent
    {
        public SynchronousCycleEvent()
        {
            Parent = new SWEventDefinition();
        }
    }
}
