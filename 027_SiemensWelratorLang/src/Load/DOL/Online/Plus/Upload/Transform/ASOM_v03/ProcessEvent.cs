/*
 * Keeps the v02 ProcessEvent behaviour and only sets a new v03 SWEventDefinition as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ProcessEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ProcessEvent
	{
		public ProcessEvent()
		{
            this.Parent = new SWEventDefinition();
		}
	}
}
