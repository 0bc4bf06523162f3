/*
 * Gives the v04 StartupOB a newly built v04 OB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class StartupOB : ASOM_v03.StartupOB {
        public StartupOB() {
            Parent = new OB();
        }
    }
}
