/*
 * Extends ASOM_v07.EventDefinition with a new ASObjectSimple as Parent. In this namespace that
 * Parent is null, so the chain ends there.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class EventDefinition : ASOM_v07.EventDefinition
	{
		#region Constructors
		public EventDefinition()
		{
			Parent = new ASObjectSimple();
		}// EventDefinition
		#endregion
	}// class EventDefinition
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
