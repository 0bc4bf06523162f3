/*
 * Declares a transformer with no override whose Parent is a new DataInterface.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    internal class DataType : Transformer<DataInterface>
    {
        public DataType()
        {
            Parent = new DataInterface();
        }
    }
}
