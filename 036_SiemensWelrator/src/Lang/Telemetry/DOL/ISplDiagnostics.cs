/*
 * Writes info, warning and error messages as text plus params arguments.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Telemetry.DOL
{
	public interface ISplDiagnostics<TClass>
	{
		void Info(string data, params object[] parameters);
		void Warning(string data, params object[] parameters);
		void Error(string data, params object[] parameters);
	}

}
