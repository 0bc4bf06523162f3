/*
 * Gives the v04 ApplicationEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ApplicationEvent : ASOM_v03.ApplicationEvent {
        public ApplicationEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
