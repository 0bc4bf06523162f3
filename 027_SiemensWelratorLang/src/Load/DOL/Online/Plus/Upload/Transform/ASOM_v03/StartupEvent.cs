/*
 * Keeps the v02 StartupEvent behaviour and only sets a new v03 SWEventDefinition as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class StartupEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.StartupEvent
	{
		public StartupEvent()
		{
            this.Parent = new SWEventDefinition();
		}
	}
}
