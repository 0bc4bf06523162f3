/*
 * Gives the v04 DataType a new v04 DataInterface as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class DataType : ASOM_v03.DataType {
        public DataType() {
            Parent = new DataInterface();
        }
    }
}
