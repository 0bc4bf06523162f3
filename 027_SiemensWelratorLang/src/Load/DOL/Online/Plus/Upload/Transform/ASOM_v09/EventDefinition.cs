/*
 * Extends ASOM_v08.EventDefinition by setting Parent to a new ASObjectSimple, replacing any Parent
 * set by the base constructor.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class EventDefinition : ASOM_v08.EventDefinition
	{
		#region Constructors
		public EventDefinition()
		{
			Parent = new ASObjectSimple();
		}// EventDefinition
		#endregion
	}// class EventDefinition
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
