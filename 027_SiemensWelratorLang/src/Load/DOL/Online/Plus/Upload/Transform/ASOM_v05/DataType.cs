/*
 * Reuses the ASOM_v04 DataType transformer and sets its Parent to a new DataInterface when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class DataType : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.DataType
    {
        public DataType()
        {
            this.Parent = new DataInterface();
        }
    }
}
