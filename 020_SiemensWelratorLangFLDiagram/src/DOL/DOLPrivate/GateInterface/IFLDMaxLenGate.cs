using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle MAX_LEN Gates. GATES: IFLDMaxLenGate.cs and FLDMaxLen.cs
	/// </summary>
	internal interface IFLDMaxLenGate : IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	{
		/// <summary>
		/// Konvertiert den Typen des Operanden in das ImplicitlyConvertedInput-Pin in den Kompatiblen-Integertyp hinter ImplicitlyConvertedOutput
		/// </summary>
		/// <param name="strType"></param>
		/// <returns></returns>
		TypeClass FormalOutputType( TypeClass strType );

		/// <summary>
		/// Erzeugt ein PointerToStringLen-call Statement für den übergebenen Ident,
		/// das einen Zeiger auf den String liefert.
		/// </summary>
		/// <param name="strType">Der Typ des Strings.</param>
		/// <param name="InIdent">Der Eingangs-Ident.</param>
		/// <param name="ptr">Ausgang 'ptr'</param>
		/// <returns></returns>
		IPlusStatement CreatePointerToStringLen(ICompilerTempIdentProvider CompilerTempIdentProvider, IFLDPartConnection con, DOLPrivate.FLDInterface.IFLDPlusFragment frag,
			TypeClass strType, IIdent InIdent,out IIdent ptr );

		/// <summary>
		/// Erzeugt das Statement, das den Ident srcPtr in den Ausgang outIdent konvertiert.
		/// </summary>
		/// <param name="srcPtr">Der zu konvertierende Ident.</param>
		IPlusStatement GenMoveConvert( DOLPrivate.FLDInterface.IFLDPartConnection con, DOLPrivate.FLDInterface.IFLDPlusFragment frag, TypeClass strType, IIdent srcPtr, IReference outIdent, AfterConvertCallback afterConvertCallback );
	}
}
