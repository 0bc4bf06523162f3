/*
 * Gives the v04 StartupEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class StartupEvent : ASOM_v03.StartupEvent {
        public StartupEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
