/*
 * Inherits the v02 StartupOB unchanged and gives each instance a new v03 OB parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class StartupOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.StartupOB
	{
		public StartupOB()
		{
			this.Parent = new OB();
		}
	}
}
