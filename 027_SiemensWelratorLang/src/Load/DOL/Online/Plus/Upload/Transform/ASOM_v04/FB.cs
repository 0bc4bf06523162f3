/*
 * Gives the v04 FB a new v04 FunctionalObjectWithDB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class FB : ASOM_v03.FB {
        public FB() {
            Parent = new FunctionalObjectWithDB();
        }
    }
}
