/*
 * Extends ASOM_v08.TimeOfDayEvent with a new SWEventDefinition as Parent. Transformator registers
 * it under key 2099.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TimeOfDayEvent : ASOM_v08.TimeOfDayEvent
	{
		#region Constructors
		public TimeOfDayEvent()
		{
			Parent = new SWEventDefinition();
		}// TimeOfDayEvent
		#endregion
	}// class TimeOfDayEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
