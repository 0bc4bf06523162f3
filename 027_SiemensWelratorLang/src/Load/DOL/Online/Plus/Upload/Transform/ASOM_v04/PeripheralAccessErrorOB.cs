/*
 * Gives the v04 PeripheralAccessErrorOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class PeripheralAccessErrorOB : ASOM_v03.PeripheralAccessErrorOB {
        public PeripheralAccessErrorOB() {
            Parent = new OB();
        }
    }
}
