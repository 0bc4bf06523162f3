/*
 * Inherits the v02 IOaccessErrorOB unchanged apart from giving each instance a new v03 OB parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class IOaccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.IOaccessErrorOB
	{
		public IOaccessErrorOB()
		{
			this.Parent = new OB();
		}
	}
}
