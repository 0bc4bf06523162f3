/*
 * Extends ASOM_v08.UpdateEventOB with a new OB as Parent. Transformator registers it under key
 * 2658.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class UpdateEventOB : ASOM_v08.UpdateEventOB
	{
		#region Constructors
		public UpdateEventOB()
		{
			Parent = new OB();
		}// UpdateEventOB
		#endregion
	}// class UpdateEventOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
