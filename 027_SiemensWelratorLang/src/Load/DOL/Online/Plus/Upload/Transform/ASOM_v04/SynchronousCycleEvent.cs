/*
 * Gives the v04 SynchronousCycleEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class SynchronousCycleEvent : ASOM_v03.SynchronousCycleEvent {
        public SynchronousCycleEvent() {
            Parent = new SWEventDefinition();
        }

    }
}
