/*
 * Inherits the v02 DiagnosticErrorOB unchanged apart from giving each instance a new v03 OB
 * parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class DiagnosticErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.DiagnosticErrorOB
	{
		public DiagnosticErrorOB()
		{
			this.Parent = new OB();
		}
	}
}
