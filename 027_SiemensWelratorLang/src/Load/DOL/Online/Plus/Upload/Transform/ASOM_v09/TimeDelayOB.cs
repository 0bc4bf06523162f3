/*
 * Extends ASOM_v08.TimeDelayOB with a new OB as Parent. Transformator registers it under key 2655.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TimeDelayOB : ASOM_v08.TimeDelayOB
	{
		#region Constructors
		public TimeDelayOB()
		{
			Parent = new OB();
		}// TimeDelayOB
		#endregion
	}// class TimeDelayOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
