/*
 * Extends ASOM_v08.PlcContentInfo with a new SWObject as Parent. Transformator keys it by the RID
 * that RidService returns.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class PlcContentInfo : ASOM_v08.PlcContentInfo
	{
		#region Constructors
		public PlcContentInfo()
		{
			Parent = new SWObject();
		}// PlcContentInfo
		#endregion
	}// class PlcContentInfo
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
