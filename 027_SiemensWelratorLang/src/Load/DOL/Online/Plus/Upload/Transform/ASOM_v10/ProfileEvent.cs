/*
 * ASOM_v10 ProfileEvent and ProfileEventOB, derived from ASOM_v09. The event is parented by a new
 * SWEventDefinition and the OB by a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ProfileEvent : ASOM_v09.ProfileEvent
    {
        public ProfileEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class ProfileEventOB : ASOM_v09.ProfileEventOB
    {
        public ProfileEventOB() {
            Parent = new OB(); }
    }
}
