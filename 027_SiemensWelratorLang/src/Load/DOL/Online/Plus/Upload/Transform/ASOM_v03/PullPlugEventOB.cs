/*
 * Inherits the v02 PullPlugEventOB unchanged apart from giving each instance a new v03 OB parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class PullPlugEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.PullPlugEventOB
	{
		public PullPlugEventOB()
		{
			this.Parent = new OB();
		}
	}
}
