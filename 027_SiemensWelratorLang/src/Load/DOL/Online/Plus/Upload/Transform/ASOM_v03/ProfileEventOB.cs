/*
 * Inherits the v02 ProfileEventOB unchanged apart from giving each instance a new v03 OB parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ProfileEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ProfileEventOB
	{
		public ProfileEventOB()
		{
			this.Parent = new OB();
		}
	}
}
