/*
 * Keeps the v02 StatusEvent behaviour and only sets a new v03 SWEventDefinition as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class StatusEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.StatusEvent
	{
		public StatusEvent()
		{
            this.Parent = new SWEventDefinition();
		}
	}
}
