/*
 * Extends ASOM_v08.DataType with a new DataInterface as Parent. That DataInterface in turn builds
 * an SWObject Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class DataType : ASOM_v08.DataType
	{
		#region Constructors
		public DataType()
		{
			Parent = new DataInterface();
		}// DataType
		#endregion
	}// class DataType
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
