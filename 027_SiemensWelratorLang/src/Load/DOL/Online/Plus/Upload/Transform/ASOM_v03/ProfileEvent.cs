/*
 * Keeps the v02 ProfileEvent behaviour and only sets a new v03 SWEventDefinition as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ProfileEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ProfileEvent
	{
		public ProfileEvent()
		{
            this.Parent = new SWEventDefinition();
		}
	}
}
