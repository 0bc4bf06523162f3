/*
 * Extends ASOM_v08.TimeOfDayOB with a new OB as Parent. Transformator registers it under key 2657.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TimeOfDayOB : ASOM_v08.TimeOfDayOB
	{
		#region Constructors
		public TimeOfDayOB()
		{
			Parent = new OB();
		}// TimeOfDayOB
		#endregion
	}// class TimeOfDayOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
