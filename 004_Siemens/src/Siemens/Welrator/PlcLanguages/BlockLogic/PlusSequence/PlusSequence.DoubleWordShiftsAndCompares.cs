/*
 * Turns individual IAwlStatement instructions into IPlusStatement sequences and computes the debug
 * values shown next to each instruction. Every method follows the same order: an optional break
 * instruction, then the accumulator or local-slot idents, then one or more NewPlusStatement calls
 * with their types and operands. After that come the DebugInfo reads placed around those
 * statements, a Calc helper that derives a status or RLO value, and the Display calls. The methods
 * share class state through DebugInfo, RloDebugValue and the RLO_INFO, OPERAND_INFO and EXTRA_INFO
 * slots, and each returns a Sequence delegate that points back to the method itself.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.CommonServices.Library.Interfaces.Trace;
using Siemens.Automation.DomainServices.Interfaces.Registry;
using Siemens.Automation.DomainServices.Interfaces.TransactionMgrTypes;
using Siemens.Automation.XRef.BL.Utils.Extensions;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.CrossReference.Interfaces.BlockReference;
using Siemens.Welrator.Lang.CrossReference.Interfaces.CallParamData;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.Identifier.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.MC7plus.DOLTraceExternal.Application.SessionMgmtTypes.PtsSessionMgmt.ClientSessinMgmt;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.PLRegEx.Interfaces;
using Siemens.Welrator.Lang.PlatformInterfaces.DOLExternal.TargetPlatform;
using Siemens.Welrator.Lang.PLInterface.BlockInterface;
using Siemens.Welrator.Lang.PLInterface.Interfaces.Internal;
using Siemens.Welrator.Lang.PLInterface.Trace;
using Siemens.Welrator.Lang.ProDiagSv.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.UpdateIfcData.Interfaces;
using Siemens.Welrator.Lang.XrefInfo.PlFcdLibraryBlocks;
using Siemens.Welrator.MC7plus.DOLExternal.StatementReader;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
	internal partial class PlusSequence
	{
		/// <summary>
		/// Copies ACCU 2 into a DBL3 local slot with MOVE_P, then emits an SD_SPECIAL statement
		/// that writes ACCU 1 from ACCU 1 and that slot. The status bits come from CalcSLD applied
		/// to the slot value and to the ACCU 1 value read before SD_SPECIAL. S156_SRD and S156_SSD
		/// repeat this shape and differ only in operator, Calc helper and, for S156_SSD, the first
		/// type.
		/// </summary>
		private Sequence S156_SLD(IAwlStatement Statement)
		{
			// The break instruction is requested before any NewPlusStatement call for this
			// instruction, so it comes ahead of both emitted statements.
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			IPlusStatement plusStatement = null;
			INativeIdent local = GetLocalSlot(Location.DBL3);
			INativeIdent acc = GetACCU(2);
			INativeIdent acc2 = GetACCU(1);
			IPlusStatement plusStatement2 = null;
			// ACCU 2 is staged in the local slot because the later statement takes its third
			// operand from that slot rather than from ACCU 2. Types[0] gives the destination as
			// POINTER and Types[1] gives the source as WORD.
			plusStatement = NewPlusStatement(Statement, PlusOperator.MOVE_P);
			plusStatement.Types[0] = TypeClass.POINTER;
			plusStatement.Types[1] = TypeClass.WORD;
			((IBaseStatement)plusStatement).SetOperand(0, 0, local);
			((IBaseStatement)plusStatement).SetOperand(1, 0, acc);
			// Both CalcSLD inputs are read at this point in the sequence, between the copy into
			// the slot and the SD_SPECIAL statement. ACCU 1 is read again after that statement to
			// get the value shown as the operand.
			IDebugValue debugValue = this.DebugInfo.Read(acc2, TypeClass.WORD);
			IDebugValue debugValue2 = this.DebugInfo.Read(local, TypeClass.DWORD);
			// SD_SPECIAL gets ACCU 1 as both its first and second operand, so the result replaces
			// its own input. Its third operand is the slot holding the copied ACCU 2 value. Only
			// this statement of the pair sets STW.
			plusStatement2 = NewPlusStatement(Statement, PlusOperator.SD_SPECIAL);
			plusStatement2.STW = true;
			plusStatement2.Types[0] = TypeClass.WORD;
			plusStatement2.Types[1] = TypeClass.DWORD;
			((IBaseStatement)plusStatement2).SetOperand(0, 0, acc2);
			((IBaseStatement)plusStatement2).SetOperand(1, 0, acc2);
			((IBaseStatement)plusStatement2).SetOperand(2, 0, local);
			IDebugValue debugValue3 = this.DebugInfo.Read(acc2, TypeClass.WORD);
			// The DWORD slot value comes first and the earlier WORD read of ACCU 1 second, which
			// is the reverse of the operand order in the statement above.
			IDebugValue debugValue4 = CalcSLD(new IDebugValue[]
			{
				debugValue2,
				debugValue
			});
			this.DisplayRlo(Statement, this.RLO_INFO);
			this.DisplayValue(Statement, this.OPERAND_INFO, debugValue3, TypeClass.WORD);
			// Only the OV, A0 and A1 bits of the CalcSLD result are shown in the extra-info slot.
			this.DisplayStw(Statement, this.EXTRA_INFO, debugValue4, new string[] { "OV", "A0", "A1" });
			return new Sequence(S156_SLD);
		}

		/// <summary>
		/// Same flow as S156_SLD, except that the second statement uses SD_SPEC and the status bits
		/// come from CalcSRD.
		/// </summary>
		private Sequence S156_SRD(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			IPlusStatement plusStatement = null;
			INativeIdent local = GetLocalSlot(Location.DBL3);
			INativeIdent acc = GetACCU(2);
			INativeIdent acc2 = GetACCU(1);
			IPlusStatement plusStatement2 = null;
			plusStatement = NewPlusStatement(Statement, PlusOperator.MOVE_P);
			plusStatement.Types[0] = TypeClass.POINTER;
			plusStatement.Types[1] = TypeClass.WORD;
			((IBaseStatement)plusStatement).SetOperand(0, 0, local);
			((IBaseStatement)plusStatement).SetOperand(1, 0, acc);
			IDebugValue debugValue = this.DebugInfo.Read(acc2, TypeClass.WORD);
			IDebugValue debugValue2 = this.DebugInfo.Read(local, TypeClass.DWORD);
			// Using SD_SPEC here instead of SD_SPECIAL is the only change in the emitted
			// statements compared with S156_SLD.
			plusStatement2 = NewPlusStatement(Statement, PlusOperator.SD_SPEC);
			plusStatement2.STW = true;
			plusStatement2.Types[0] = TypeClass.WORD;
			plusStatement2.Types[1] = TypeClass.DWORD;
			((IBaseStatement)plusStatement2).SetOperand(0, 0, acc2);
			((IBaseStatement)plusStatement2).SetOperand(1, 0, acc2);
			((IBaseStatement)plusStatement2).SetOperand(2, 0, local);
			IDebugValue debugValue3 = this.DebugInfo.Read(acc2, TypeClass.WORD);
			IDebugValue debugValue4 = CalcSRD(new IDebugValue[]
			{
				debugValue2,
				debugValue
			});
			this.DisplayRlo(Statement, this.RLO_INFO);
			this.DisplayValue(Statement, this.OPERAND_INFO, debugValue3, TypeClass.WORD);
			this.DisplayStw(Statement, this.EXTRA_INFO, debugValue4, new string[] { "OV", "A0", "A1" });
			return new Sequence(S156_SRD);
		}

		/// <summary>
		/// Same flow as S156_SRD, including SD_SPEC, except that the first type of the second
		/// statement is DINT instead of WORD and the status bits come from CalcSSD.
		/// </summary>
		private Sequence S156_SSD(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			IPlusStatement plusStatement = null;
			INativeIdent local = GetLocalSlot(Location.DBL3);
			INativeIdent acc = GetACCU(2);
			INativeIdent acc2 = GetACCU(1);
			IPlusStatement plusStatement2 = null;
			plusStatement = NewPlusStatement(Statement, PlusOperator.MOVE_P);
			plusStatement.Types[0] = TypeClass.POINTER;
			plusStatement.Types[1] = TypeClass.WORD;
			((IBaseStatement)plusStatement).SetOperand(0, 0, local);
			((IBaseStatement)plusStatement).SetOperand(1, 0, acc);
			IDebugValue debugValue = this.DebugInfo.Read(acc2, TypeClass.WORD);
			IDebugValue debugValue2 = this.DebugInfo.Read(local, TypeClass.DWORD);
			plusStatement2 = NewPlusStatement(Statement, PlusOperator.SD_SPEC);
			plusStatement2.STW = true;
			// DINT as the first type is what separates this statement from the one built in
			// S156_SRD; the ACCU 1 reads below still use WORD.
			plusStatement2.Types[0] = TypeClass.DINT;
			plusStatement2.Types[1] = TypeClass.DWORD;
			((IBaseStatement)plusStatement2).SetOperand(0, 0, acc2);
			((IBaseStatement)plusStatement2).SetOperand(1, 0, acc2);
			((IBaseStatement)plusStatement2).SetOperand(2, 0, local);
			IDebugValue debugValue3 = this.DebugInfo.Read(acc2, TypeClass.WORD);
			IDebugValue debugValue4 = CalcSSD(new IDebugValue[]
			{
				debugValue2,
				debugValue
			});
			this.DisplayRlo(Statement, this.RLO_INFO);
			this.DisplayValue(Statement, this.OPERAND_INFO, debugValue3, TypeClass.WORD);
			this.DisplayStw(Statement, this.EXTRA_INFO, debugValue4, new string[] { "OV", "A0", "A1" });
			return new Sequence(S156_SSD);
		}

		/// <summary>
		/// Works like S156_SLD but takes the DWORD input straight from the instruction's first
		/// operand, so no MOVE_P copy or local slot is emitted.
		/// </summary>
		private Sequence S157_SLD(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			INativeIdent acc = GetACCU(1);
			// Operands[0] is read without a check, so the instruction must carry at least one
			// operand.
			IIdent operand = ((IBaseStatement)Statement).Operands[0].Operand;
			IPlusStatement plusStatement = null;
			IDebugValue debugValue = this.DebugInfo.Read(acc, TypeClass.WORD);
			IDebugValue debugValue2 = this.DebugInfo.Read(operand, TypeClass.DWORD);
			plusStatement = NewPlusStatement(Statement, PlusOperator.SD_SPECIAL);
			plusStatement.STW = true;
			plusStatement.Types[0] = TypeClass.WORD;
			plusStatement.Types[1] = TypeClass.DWORD;
			((IBaseStatement)plusStatement).SetOperand(0, 0, acc);
			((IBaseStatement)plusStatement).SetOperand(1, 0, acc);
			((IBaseStatement)plusStatement).SetOperand(2, 0, operand);
			IDebugValue debugValue3 = this.DebugInfo.Read(acc, TypeClass.WORD);
			IDebugValue debugValue4 = CalcSLD(new IDebugValue[]
			{
				debugValue2,
				debugValue
			});
			this.DisplayRlo(Statement, this.RLO_INFO);
			this.DisplayValue(Statement, this.OPERAND_INFO, debugValue3, TypeClass.WORD);
			this.DisplayStw(Statement, this.EXTRA_INFO, debugValue4, new string[] { "OV", "A0", "A1" });
			// SetRealStatement links the operand read held in debugValue2 to operand index 2 of
			// the SD_SPECIAL statement, the position given to that operand above, using the
			// KeepReadOperandAlive mode.
			this.SetRealStatement(debugValue2, plusStatement, 2, RealStatementLinkMode.KeepReadOperandAlive);
			return new Sequence(S157_SLD);
		}

		/// <summary>
		/// Same as S157_SLD, but with SD_SPEC as the operator and CalcSRD for the status bits.
		/// </summary>
		private Sequence S157_SRD(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			INativeIdent acc = GetACCU(1);
			IIdent operand = ((IBaseStatement)Statement).Operands[0].Operand;
			IPlusStatement plusStatement = null;
			IDebugValue debugValue = this.DebugInfo.Read(acc, TypeClass.WORD);
			IDebugValue debugValue2 = this.DebugInfo.Read(operand, TypeClass.DWORD);
			plusStatement = NewPlusStatement(Statement, PlusOperator.SD_SPEC);
			plusStatement.STW = true;
			plusStatement.Types[0] = TypeClass.WORD;
			plusStatement.Types[1] = TypeClass.DWORD;
			((IBaseStatement)plusStatement).SetOperand(0, 0, acc);
			((IBaseStatement)plusStatement).SetOperand(1, 0, acc);
			((IBaseStatement)plusStatement).SetOperand(2, 0, operand);
			IDebugValue debugValue3 = this.DebugInfo.Read(acc, TypeClass.WORD);
			IDebugValue debugValue4 = CalcSRD(new IDebugValue[]
			{
				debugValue2,
				debugValue
			});
			this.DisplayRlo(Statement, this.RLO_INFO);
			this.DisplayValue(Statement, this.OPERAND_INFO, debugValue3, TypeClass.WORD);
			this.DisplayStw(Statement, this.EXTRA_INFO, debugValue4, new string[] { "OV", "A0", "A1" });
			// The index 2 has to match the SetOperand position of the instruction operand;
			// changing one without the other links the debug read to a different operand of the
			// statement.
			this.SetRealStatement(debugValue2, plusStatement, 2, RealStatementLinkMode.KeepReadOperandAlive);
			return new Sequence(S157_SRD);
		}

		/// <summary>
		/// Same as S157_SRD, but with DINT as the first type and CalcSSD for the status bits.
		/// </summary>
		private Sequence S157_SSD(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			INativeIdent acc = GetACCU(1);
			IIdent operand = ((IBaseStatement)Statement).Operands[0].Operand;
			IPlusStatement plusStatement = null;
			IDebugValue debugValue = this.DebugInfo.Read(acc, TypeClass.WORD);
			IDebugValue debugValue2 = this.DebugInfo.Read(operand, TypeClass.DWORD);
			plusStatement = NewPlusStatement(Statement, PlusOperator.SD_SPEC);
			plusStatement.STW = true;
			plusStatement.Types[0] = TypeClass.DINT;
			plusStatement.Types[1] = TypeClass.DWORD;
			((IBaseStatement)plusStatement).SetOperand(0, 0, acc);
			((IBaseStatement)plusStatement).SetOperand(1, 0, acc);
			((IBaseStatement)plusStatement).SetOperand(2, 0, operand);
			IDebugValue debugValue3 = this.DebugInfo.Read(acc, TypeClass.WORD);
			IDebugValue debugValue4 = CalcSSD(new IDebugValue[]
			{
				debugValue2,
				debugValue
			});
			this.DisplayRlo(Statement, this.RLO_INFO);
			this.DisplayValue(Statement, this.OPERAND_INFO, debugValue3, TypeClass.WORD);
			this.DisplayStw(Statement, this.EXTRA_INFO, debugValue4, new string[] { "OV", "A0", "A1" });
			this.SetRealStatement(debugValue2, plusStatement, 2, RealStatementLinkMode.KeepReadOperandAlive);
			return new Sequence(S157_SSD);
		}

		/// <summary>
		/// Copies ACCU 1 and ACCU 2 into two DBB4 local slots with BYTE-from-WORD MOVE_P
		/// statements. It then compares the slots with COMP_P as UNSIGNED_SHORT_INTEGER and stores
		/// the computed result in RloDebugValue.
		/// </summary>
		private Sequence S158(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			IPlusStatement plusStatement = null;
			INativeIdent local = GetLocalSlot(Location.DBB4);
			INativeIdent acc = GetACCU(1);
			IPlusStatement plusStatement2 = null;
			INativeIdent local2 = GetLocalSlot(Location.DBB4);
			INativeIdent acc2 = GetACCU(2);
			IPlusStatement plusStatement3 = null;
			plusStatement = NewPlusStatement(Statement, PlusOperator.MOVE_P);
			plusStatement.Types[0] = TypeClass.BYTE;
			plusStatement.Types[1] = TypeClass.WORD;
			((IBaseStatement)plusStatement).SetOperand(0, 0, local);
			((IBaseStatement)plusStatement).SetOperand(1, 0, acc);
			plusStatement2 = NewPlusStatement(Statement, PlusOperator.MOVE_P);
			plusStatement2.Types[0] = TypeClass.BYTE;
			plusStatement2.Types[1] = TypeClass.WORD;
			((IBaseStatement)plusStatement2).SetOperand(0, 0, local2);
			((IBaseStatement)plusStatement2).SetOperand(1, 0, acc2);
			// The comparison condition comes from the instruction through GetStatementCondition
			// rather than being fixed in this method.
			plusStatement3 = NewPlusStatement(Statement, PlusOperator.COMP_P);
			plusStatement3.STW = true;
			((IBaseStatement)plusStatement3).StatementCondition = GetStatementCondition(Statement, PlusOperator.COMP_P);
			// The ACCU 2 copy is the first COMP_P operand and the ACCU 1 copy is the second.
			plusStatement3.Types[0] = TypeClass.UNSIGNED_SHORT_INTEGER;
			((IBaseStatement)plusStatement3).SetOperand(0, 0, local2);
			((IBaseStatement)plusStatement3).SetOperand(1, 0, local);
			IDebugValue debugValue = this.DebugInfo.Read(local, TypeClass.UNSIGNED_SHORT_INTEGER);
			IDebugValue debugValue2 = this.DebugInfo.Read(local2, TypeClass.UNSIGNED_SHORT_INTEGER);
			// CalcLD_CMP_I gets the ACCU 2 value before the ACCU 1 value, the same order as the
			// COMP_P operands. For example, with ACCU 2 = 5 and ACCU 1 = 3, swapping only these
			// arguments would evaluate 3 against 5 while the emitted statement compares 5 against
			// 3.
			this.RloDebugValue = CalcLD_CMP_I(Statement, debugValue2, debugValue);
			this.DisplayRlo(Statement, this.RLO_INFO);
			return new Sequence(S158);
		}

		/// <summary>
		/// Compares ACCU 2 with ACCU 1 directly as DINT using COMP_P, with no local copies. It
		/// computes the RLO with CalcLD_CMP_D in the same ACCU 2-then-ACCU 1 order.
		/// </summary>
		private Sequence S159(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			IPlusStatement plusStatement = null;
			INativeIdent acc = GetACCU(2);
			INativeIdent acc2 = GetACCU(1);
			plusStatement = NewPlusStatement(Statement, PlusOperator.COMP_P);
			plusStatement.STW = true;
			((IBaseStatement)plusStatement).StatementCondition = GetStatementCondition(Statement, PlusOperator.COMP_P);
			plusStatement.Types[0] = TypeClass.DINT;
			((IBaseStatement)plusStatement).SetOperand(0, 0, acc);
			((IBaseStatement)plusStatement).SetOperand(1, 0, acc2);
			IDebugValue debugValue = this.DebugInfo.Read(acc, TypeClass.DINT);
			IDebugValue debugValue2 = this.DebugInfo.Read(acc2, TypeClass.DINT);
			this.RloDebugValue = CalcLD_CMP_D(Statement, debugValue, debugValue2);
			this.DisplayRlo(Statement, this.RLO_INFO);
			return new Sequence(S159);
		}

		/// <summary>
		/// Emits an ADD_I of ACCU 2 and ACCU 1 typed as WORD, followed by a POP with ACCU 1 as its
		/// operand, then displays status bits derived from ACCU 1.
		/// </summary>
		private Sequence S161(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			IPlusStatement plusStatement = null;
			INativeIdent acc = GetACCU(2);
			INativeIdent acc2 = GetACCU(1);
			IPlusStatement plusStatement2 = null;
			plusStatement = NewPlusStatement(Statement, PlusOperator.ADD_I);
			plusStatement.Types[0] = TypeClass.WORD;
			((IBaseStatement)plusStatement).SetOperand(0, 0, acc);
			((IBaseStatement)plusStatement).SetOperand(1, 0, acc2);
			plusStatement2 = NewPlusStatement(Statement, PlusOperator.POP);
			((IBaseStatement)plusStatement2).SetOperand(0, 0, acc2);
			// ACCU 1 is read after the POP statement, and CalcGET_STW turns that WORD into the
			// status value whose OS, OV, A0, A1 and BR bits are displayed.
			IDebugValue debugValue = this.DebugInfo.Read(acc2, TypeClass.WORD);
			IDebugValue debugValue2 = CalcGET_STW(debugValue);
			this.DisplayRlo(Statement, this.RLO_INFO);
			this.DisplayStw(Statement, this.EXTRA_INFO, debugValue2, new string[] { "OS", "OV", "A0", "A1", "BR" });
			return new Sequence(S161);
		}

		/// <summary>
		/// Emits a PUT statement on ACCU 1 and displays the same five status bits as S161, derived
		/// by CalcGET_STW from ACCU 1 read as a WORD.
		/// </summary>
		private Sequence S162(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			IPlusStatement plusStatement = null;
			INativeIdent acc = GetACCU(1);
			plusStatement = NewPlusStatement(Statement, PlusOperator.PUT);
			((IBaseStatement)plusStatement).SetOperand(0, 0, acc);
			IDebugValue debugValue = this.DebugInfo.Read(acc, TypeClass.WORD);
			IDebugValue debugValue2 = CalcGET_STW(debugValue);
			this.DisplayRlo(Statement, this.RLO_INFO);
			this.DisplayStw(Statement, this.EXTRA_INFO, debugValue2, new string[] { "OS", "OV", "A0", "A1", "BR" });
			return new Sequence(S162);
		}

		/// <summary>
		/// Emits an RR statement on the instruction's first operand and takes the RLO straight from
		/// DebugInfo.ReadRlo instead of computing it with a Calc helper.
		/// </summary>
		private Sequence S163_gen(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled)
			{
				AddBreakInstruction(Statement);
			}
			IPlusStatement plusStatement = null;
			IIdent operand = ((IBaseStatement)Statement).Operands[0].Operand;
			plusStatement = NewPlusStatement(Statement, PlusOperator.RR);
			((IBaseStatement)plusStatement).SetOperand(0, 0, operand);
			IDebugValue debugValue = this.DebugInfo.ReadRlo();
			// Unlike the other methods, nothing is displayed here; the value is only stored in
			// RloDebugValue.
			this.RloDebugValue = debugValue;
			return new Sequence(S163_gen);
		}
	}
}
