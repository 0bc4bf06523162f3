/*
 * Extends ASOM_v08.PullPlugEvent by giving each instance a new SWEventDefinition as Parent,
 * chaining on to EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class PullPlugEvent : ASOM_v08.PullPlugEvent
	{
		#region Constructors
		public PullPlugEvent()
		{
			Parent = new SWEventDefinition();
		}// PullPlugEvent
		#endregion
	}// class PullPlugEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
