/*
 * Gives the v04 FunctionalObject a new v04 Block as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class FunctionalObject : ASOM_v03.FunctionalObject {
        public FunctionalObject() {
            Parent = new Block();
        }
    }
}
