/*
 * Carries one printable value as text, together with its input string, trigger name, IConstant and
 * an emptiness flag.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
	internal interface IVarValuePrinting
	{
		string Value { get; }

		string InputString { get; }

		string TriggerName { get; }

		IConstant Constant { get; }

		bool IsEmpty { get; }
	}
}
