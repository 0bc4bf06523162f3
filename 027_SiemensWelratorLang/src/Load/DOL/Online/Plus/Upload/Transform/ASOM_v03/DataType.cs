/*
 * Inherits the v02 DataType unchanged except that its parent transformer is a freshly created v03
 * DataInterface.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class DataType : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.DataType
	{
        public DataType()
        {
            this.Parent = new DataInterface();
        }
    }
}
