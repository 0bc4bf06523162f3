/*
 * Extends ASOM_v08.TimeErrorOB with a new OB as Parent. Transformator registers it under key 2656.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TimeErrorOB : ASOM_v08.TimeErrorOB
	{
		#region Constructors
		public TimeErrorOB()
		{
			Parent = new OB();
		}// TimeErrorOB
		#endregion
	}// class TimeErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
