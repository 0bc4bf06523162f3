/*
 * Inherits the v02 StatusEventOB unchanged and gives each instance a new v03 OB parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class StatusEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.StatusEventOB
	{
		public StatusEventOB()
		{
			this.Parent = new OB();
		}
	}
}
