/*
 * Inherits the v02 ApplicationEvent unchanged except that its parent transformer is a freshly
 * created v03 SWEventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ApplicationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ApplicationEvent
	{
		public ApplicationEvent()
		{
            this.Parent = new SWEventDefinition();
		}
	}
}
