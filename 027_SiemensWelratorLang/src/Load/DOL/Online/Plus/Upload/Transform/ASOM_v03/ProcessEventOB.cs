/*
 * Inherits the v02 ProcessEventOB unchanged apart from giving each instance a new v03 OB parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ProcessEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ProcessEventOB
	{
		public ProcessEventOB()
		{
			this.Parent = new OB();
		}
	}
}
