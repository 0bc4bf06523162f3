/*
 * Extends ASOM_v07.DiagnosticError by giving each instance a fresh SWEventDefinition as Parent,
 * set after the base constructor runs.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class DiagnosticError : ASOM_v07.DiagnosticError
	{
		#region Constructors
		public DiagnosticError()
		{
			Parent = new SWEventDefinition();
		}// DiagnosticError
		#endregion
	}// class DiagnosticError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
