/*
 * Extends ASOM_v08.ProfileEvent by setting Parent to a new SWEventDefinition, replacing the base
 * constructor's Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class ProfileEvent : ASOM_v08.ProfileEvent
	{
		#region Constructors
		public ProfileEvent()
		{
			Parent = new SWEventDefinition();
		}// ProfileEvent
		#endregion
	}// class ProfileEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
