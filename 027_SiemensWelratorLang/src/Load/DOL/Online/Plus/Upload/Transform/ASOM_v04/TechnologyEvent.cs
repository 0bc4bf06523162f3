/*
 * Gives the v04 TechnologyEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class TechnologyEvent : ASOM_v03.TechnologyEvent {
        public TechnologyEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
