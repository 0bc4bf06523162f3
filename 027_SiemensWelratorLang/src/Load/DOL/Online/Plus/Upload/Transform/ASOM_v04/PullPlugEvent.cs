/*
 * Gives the v04 PullPlugEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class PullPlugEvent : ASOM_v03.PullPlugEvent {
        public PullPlugEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
