/*
 * Extends ASOM_v07.DataInterface by setting Parent to a new SWObject, replacing the Parent that
 * the base constructor may have assigned.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class DataInterface : ASOM_v07.DataInterface
	{
		#region Constructors
		public DataInterface()
		{
			Parent = new SWObject();
		}// DataInterface
		#endregion
	}// class DataInterface
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
