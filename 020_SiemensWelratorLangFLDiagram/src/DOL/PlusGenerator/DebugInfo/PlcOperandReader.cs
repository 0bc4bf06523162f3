/*
 * Declares a contract that links input and output operands to an IPlusStatement, and a delegate
 * that reads an operand from an IIdent and a TypeClass into an IDebugOperand.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal interface IRealStatement
	{
		void LinkInputOperand(IPlusStatement tcsStatement);
		void LinkOutputOperand(IPlusStatement tcsStatement);
	}

	/// <summary>
	/// explicitBitSize is optional and defaults to null, so callers may read an operand without
	/// giving a bit size.
	/// </summary>
	internal delegate IDebugOperand PlcOperandReaderAction(IIdent operand, TypeClass type,
		uint? explicitBitSize = null);
}
