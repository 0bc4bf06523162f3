/*
 * Gives the v04 ACCcommunicationOB a new v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ACCcommunicationOB : ASOM_v03.ACCcommunicationOB {
        public ACCcommunicationOB() {
            Parent = new OB();
        }
    }
}
