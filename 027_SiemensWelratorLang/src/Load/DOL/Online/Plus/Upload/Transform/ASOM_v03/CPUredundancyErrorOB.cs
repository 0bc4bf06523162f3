/*
 * Inherits the v02 CPUredundancyErrorOB unchanged apart from giving each instance a new v03 OB
 * parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class CPUredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.CPUredundancyErrorOB
	{
		public CPUredundancyErrorOB()
		{
			this.Parent = new OB();
		}
	}
}
