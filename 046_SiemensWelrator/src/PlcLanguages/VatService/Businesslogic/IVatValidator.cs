/*
 * Three yes/no checks: a string against an ident for syntax errors, a type class for support, and
 * an ident on its own for a data-type error.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
	/// <summary>
	/// Provides convenience functionality for validating purposes.
	/// </summary>
	internal interface IVatValidator
	{
		bool IsSyntaxErrorOperand(string strVal, IIdent ident);

		#region CommonPartOfComplexTitle

		bool IsOperandTypeSupported(TypeClass type);

		#endregion

		bool IsDataTypeErrorOperand(IIdent ident);
	}
}
