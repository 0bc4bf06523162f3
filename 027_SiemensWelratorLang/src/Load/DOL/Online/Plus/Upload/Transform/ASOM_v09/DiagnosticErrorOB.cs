/*
 * Extends ASOM_v08.DiagnosticErrorOB with a new OB as Parent. Transformator registers it under key
 * 2641.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class DiagnosticErrorOB : ASOM_v08.DiagnosticErrorOB
	{
		#region Constructors
		public DiagnosticErrorOB()
		{
			Parent = new OB();
		}// DiagnosticErrorOB
		#endregion
	}// class DiagnosticErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
