/*
 * Extends ASOM_v08.UpdateEvent by giving each instance a fresh SWEventDefinition as Parent, which
 * chains on to EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class UpdateEvent : ASOM_v08.UpdateEvent
	{
		#region Constructors
		public UpdateEvent()
		{
			Parent = new SWEventDefinition();
		}// UpdateEvent
		#endregion
	}// class UpdateEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
