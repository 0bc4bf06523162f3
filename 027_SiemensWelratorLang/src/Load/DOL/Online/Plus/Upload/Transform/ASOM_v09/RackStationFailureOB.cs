/*
 * Extends ASOM_v08.RackStationFailureOB with a new OB as Parent. Transformator registers this
 * class under key 2650.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class RackStationFailureOB : ASOM_v08.RackStationFailureOB
	{
		#region Constructors
		public RackStationFailureOB()
		{
			Parent = new OB();
		}// RackStationFailureOB
		#endregion
	}// class RackStationFailureOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
