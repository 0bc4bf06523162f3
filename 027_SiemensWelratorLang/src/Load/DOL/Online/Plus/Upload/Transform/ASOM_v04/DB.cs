/*
 * Gives the v04 DB a freshly built v04 Block as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class DB : ASOM_v03.DB {
        public DB() {
            Parent = new Block();
        }
    }
}
