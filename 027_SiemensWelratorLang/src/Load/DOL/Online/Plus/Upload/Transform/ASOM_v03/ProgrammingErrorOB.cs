/*
 * Inherits the v02 ProgrammingErrorOB unchanged apart from giving each instance a new v03 OB
 * parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ProgrammingErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ProgrammingErrorOB
	{
		public ProgrammingErrorOB()
		{
			this.Parent = new OB();
		}
	}
}
