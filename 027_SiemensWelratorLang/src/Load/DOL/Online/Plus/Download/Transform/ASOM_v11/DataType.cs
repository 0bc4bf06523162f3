/*
 * Derives from ASOM_v10.DataType and sets Parent to a new DataInterface.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class DataType : ASOM_v10.DataType
    {
        public DataType()
        {
            Parent = new DataInterface();
        }
    }
}
