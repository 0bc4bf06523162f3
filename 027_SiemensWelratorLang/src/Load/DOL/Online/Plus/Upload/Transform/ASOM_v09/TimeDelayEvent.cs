/*
 * Extends ASOM_v08.TimeDelayEvent by setting Parent to a new SWEventDefinition, which chains on to
 * EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TimeDelayEvent : ASOM_v08.TimeDelayEvent
	{
		#region Constructors
		public TimeDelayEvent()
		{
			Parent = new SWEventDefinition();
		}// TimeDelayEvent
		#endregion
	}// class TimeDelayEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
