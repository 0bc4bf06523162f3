/*
 * Gives the v04 DataInterface a new v04 SWObject as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class DataInterface : ASOM_v03.DataInterface {
        public DataInterface() {
            Parent = new SWObject();
        }
    }
}
