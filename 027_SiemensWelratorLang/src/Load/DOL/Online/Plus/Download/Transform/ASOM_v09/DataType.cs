/*
 * Derives the v09 DataType from ASOM_v08 and sets its Parent to a new DataInterface.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class DataType : ASOM_v08.DataType
    {
        public DataType()
        {
            this.Parent = new DataInterface();
        }
    }
}
