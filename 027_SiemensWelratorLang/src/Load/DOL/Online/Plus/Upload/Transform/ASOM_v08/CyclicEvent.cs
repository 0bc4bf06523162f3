/*
 * Extends ASOM_v07.CyclicEvent by making a fresh SWEventDefinition its Parent, assigned after the
 * base constructor and so taking precedence over it.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class CyclicEvent : ASOM_v07.CyclicEvent
	{
		#region Constructors
		public CyclicEvent()
		{
			Parent = new SWEventDefinition();
		}// CyclicEvent
		#endregion
	}// class CyclicEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
