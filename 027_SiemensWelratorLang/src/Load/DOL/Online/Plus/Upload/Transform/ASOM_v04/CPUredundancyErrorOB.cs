/*
 * Gives the v04 CPUredundancyErrorOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class CPUredundancyErrorOB : ASOM_v03.CPUredundancyErrorOB {
        public CPUredundancyErrorOB() {
            Parent = new OB();
        }
    }
}
