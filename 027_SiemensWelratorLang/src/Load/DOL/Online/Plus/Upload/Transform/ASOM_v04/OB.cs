/*
 * Gives the v04 OB a new v04 FunctionalObjectWithDB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class OB : ASOM_v03.OB {
        public OB() {
            Parent = new FunctionalObjectWithDB();
        }
    }
}
