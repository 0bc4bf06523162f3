/*
 * Extends ASOM_v07.DiagnosticErrorOB with a new OB as Parent. Constructing it builds that OB's
 * FunctionalObjectWithDB chain as well.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class DiagnosticErrorOB : ASOM_v07.DiagnosticErrorOB
	{
		#region Constructors
		public DiagnosticErrorOB()
		{
			Parent = new OB();
		}// DiagnosticErrorOB
		#endregion
	}// class DiagnosticErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
