/*
 * Extends ASOM_v08.DataInterface with a new SWObject as Parent. In this namespace SWObject chains
 * on to a new ASObjectES.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class DataInterface : ASOM_v08.DataInterface
	{
		#region Constructors
		public DataInterface()
		{
			Parent = new SWObject();
		}// DataInterface
		#endregion
	}// class DataInterface
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
