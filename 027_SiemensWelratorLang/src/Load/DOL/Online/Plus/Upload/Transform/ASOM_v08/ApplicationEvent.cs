/*
 * Extends ASOM_v07.ApplicationEvent by linking each instance to a newly built SWEventDefinition as
 * its Parent, set after the base constructor has run.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class ApplicationEvent : ASOM_v07.ApplicationEvent
	{
		#region Constructors
		public ApplicationEvent()
		{
			Parent = new SWEventDefinition();
		}// ApplicationEvent
		#endregion
	}// class ApplicationEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
