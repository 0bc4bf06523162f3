/*
 * Gives the v04 Block a new v04 DataInterface as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class Block : ASOM_v03.Block {
        public Block() {
            Parent = new DataInterface();
        }
    }
}
