/*
 * Extends ASOM_v08.DiagnosticError with a new SWEventDefinition as Parent. In this namespace that
 * links on to an EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class DiagnosticError : ASOM_v08.DiagnosticError
	{
		#region Constructors
		public DiagnosticError()
		{
			Parent = new SWEventDefinition();
		}// DiagnosticError
		#endregion
	}// class DiagnosticError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
