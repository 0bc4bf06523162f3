/*
 * Gives the v04 IOaccessErrorOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class IOaccessErrorOB : ASOM_v03.IOaccessErrorOB {
        public IOaccessErrorOB() {
            Parent = new OB();
        }
    }
}
