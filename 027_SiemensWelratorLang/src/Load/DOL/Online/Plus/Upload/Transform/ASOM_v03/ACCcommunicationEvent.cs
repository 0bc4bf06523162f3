/*
 * Inherits all behaviour of the v02 ACCcommunicationEvent and only sets its parent transformer to
 * a freshly created v03 SWEventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ACCcommunicationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ACCcommunicationEvent
	{
		public ACCcommunicationEvent()
		{
			this.Parent = new SWEventDefinition();
		}
	}
}
