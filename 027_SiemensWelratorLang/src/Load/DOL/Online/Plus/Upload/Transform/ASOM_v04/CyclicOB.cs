/*
 * Gives the v04 CyclicOB a freshly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class CyclicOB : ASOM_v03.CyclicOB {
        public CyclicOB() {
            Parent = new OB();
        }
    }
}
