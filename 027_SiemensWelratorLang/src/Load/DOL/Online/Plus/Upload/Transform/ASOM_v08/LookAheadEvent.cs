/*
 * Extends ASOM_v07.LookAheadEvent by making a new SWEventDefinition its Parent, set after, and so
 * overriding, the base constructor's choice.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class LookAheadEvent : ASOM_v07.LookAheadEvent
	{
		#region Constructors
		public LookAheadEvent()
		{
			Parent = new SWEventDefinition();
		}// LookAheadEvent
		#endregion
	}// class LookAheadEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
