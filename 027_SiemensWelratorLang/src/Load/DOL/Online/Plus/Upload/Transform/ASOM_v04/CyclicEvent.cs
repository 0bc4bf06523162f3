/*
 * Gives the v04 CyclicEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class CyclicEvent : ASOM_v03.CyclicEvent {
        public CyclicEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
