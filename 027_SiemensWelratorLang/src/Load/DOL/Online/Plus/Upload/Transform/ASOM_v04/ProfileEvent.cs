/*
 * Gives the v04 ProfileEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ProfileEvent : ASOM_v03.ProfileEvent {
        public ProfileEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
