/*
 * Extends ASOM_v08.StartupEvent by giving each instance a fresh SWEventDefinition as Parent, which
 * links on to EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class StartupEvent : ASOM_v08.StartupEvent
	{
		#region Constructors
		public StartupEvent()
		{
			Parent = new SWEventDefinition();
		}// StartupEvent
		#endregion
	}// class StartupEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
