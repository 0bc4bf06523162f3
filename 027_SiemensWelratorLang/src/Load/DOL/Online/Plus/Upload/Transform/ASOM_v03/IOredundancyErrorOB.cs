/*
 * Inherits the v02 IOredundancyErrorOB unchanged apart from giving each instance a new v03 OB
 * parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class IOredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.IOredundancyErrorOB
	{
		public IOredundancyErrorOB()
		{
			this.Parent = new OB();
		}
	}
}
