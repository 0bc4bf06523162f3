/*
 * Extends ASOM_v08.StatusEventOB with a new OB as Parent. Transformator registers it under key
 * 2652.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class StatusEventOB : ASOM_v08.StatusEventOB
	{
		#region Constructors
		public StatusEventOB()
		{
			Parent = new OB();
		}// StatusEventOB
		#endregion
	}// class StatusEventOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
