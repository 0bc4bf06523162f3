/*
 * Gives the v04 IOredundancyErrorOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class IOredundancyErrorOB : ASOM_v03.IOredundancyErrorOB {
        public IOredundancyErrorOB() {
            Parent = new OB();
        }
    }
}
