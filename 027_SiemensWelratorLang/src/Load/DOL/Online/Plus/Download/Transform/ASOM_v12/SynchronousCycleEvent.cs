/*
 * Inherits its behaviour and sets Parent to this namespace's SWEventDefinition, which creates an
 * EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class SynchronousCycleEvent : ASOM_v11.SynchronousCycleEvent {
        public SynchronousCycleEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
