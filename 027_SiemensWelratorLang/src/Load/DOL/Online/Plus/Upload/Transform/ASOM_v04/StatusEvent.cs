/*
 * Gives the v04 StatusEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class StatusEvent : ASOM_v03.StatusEvent {
        public StatusEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
