/*
 * ASOM_v10 DataType, the parent of UDT, with a new DataInterface as its Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class DataType : ASOM_v09.DataType
    {
        public DataType() {
            Parent = new DataInterface(); }
    }
}
