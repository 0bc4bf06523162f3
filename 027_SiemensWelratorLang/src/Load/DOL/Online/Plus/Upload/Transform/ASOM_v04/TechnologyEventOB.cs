/*
 * Gives the v04 TechnologyEventOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class TechnologyEventOB : ASOM_v03.TechnologyEventOB {
        public TechnologyEventOB() {
            Parent = new OB();
        }
    }
}
