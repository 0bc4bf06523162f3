/*
 * Extends ASOM_v07.DataType with a new DataInterface as Parent. That DataInterface in turn builds
 * its own SWObject Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class DataType : ASOM_v07.DataType
	{
		#region Constructors
		public DataType()
		{
			Parent = new DataInterface();
		}// DataType
		#endregion
	}// class DataType
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
