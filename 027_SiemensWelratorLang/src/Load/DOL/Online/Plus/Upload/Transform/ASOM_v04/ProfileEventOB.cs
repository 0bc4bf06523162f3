/*
 * Gives the v04 ProfileEventOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ProfileEventOB : ASOM_v03.ProfileEventOB {
        public ProfileEventOB() {
            Parent = new OB();
        }
    }
}
