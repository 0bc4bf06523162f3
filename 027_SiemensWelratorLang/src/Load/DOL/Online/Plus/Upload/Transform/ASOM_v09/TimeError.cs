/*
 * Extends ASOM_v08.TimeError with a fresh SWEventDefinition as Parent, overriding the base
 * constructor's Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TimeError : ASOM_v08.TimeError
	{
		#region Constructors
		public TimeError()
		{
			Parent = new SWEventDefinition();
		}// TimeError
		#endregion
	}// class TimeError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
