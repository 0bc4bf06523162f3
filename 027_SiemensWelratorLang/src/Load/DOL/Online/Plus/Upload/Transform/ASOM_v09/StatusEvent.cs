/*
 * Extends ASOM_v08.StatusEvent by setting Parent to a new SWEventDefinition, replacing the Parent
 * the base constructor set.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class StatusEvent : ASOM_v08.StatusEvent
	{
		#region Constructors
		public StatusEvent()
		{
			Parent = new SWEventDefinition();
		}// StatusEvent
		#endregion
	}// class StatusEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
