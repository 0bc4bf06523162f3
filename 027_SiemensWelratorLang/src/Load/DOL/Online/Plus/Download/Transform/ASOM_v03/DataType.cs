/*
 * Extends the ASOM_v02 transformation of the same name and only sets a new DataInterface as its
 * parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class DataType : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.DataType
    {
        public DataType()
        {
            this.Parent = new DataInterface();
        }
    }
}
