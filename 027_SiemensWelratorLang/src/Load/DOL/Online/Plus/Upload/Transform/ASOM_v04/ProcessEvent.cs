/*
 * Gives the v04 ProcessEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ProcessEvent : ASOM_v03.ProcessEvent {
        public ProcessEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
