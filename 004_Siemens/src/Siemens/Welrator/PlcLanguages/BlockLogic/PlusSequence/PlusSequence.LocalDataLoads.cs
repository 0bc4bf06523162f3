/*
 * Turns single load statements that read local or data-block memory into short runs of
 * PlusStatement instructions, one method per addressing case. Each method first adds a break
 * instruction when the statement has a breakpoint enabled, then emits a LOAD_ACC_1 that pairs
 * accumulator 2 with accumulator 1. Except S82, each then computes an address in a 32-bit local
 * slot and loads a BYTE through an indirect operand into accumulator 1. Debug reads of the loaded
 * value and of the address parts are requested before that final load, and the RLO, the value and
 * (except S82) the address are shown for the statement. Every method returns itself, which the
 * language allows only because Sequence is a delegate type these methods match.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Diagnostics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentErrorLogId;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentTables;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.PLRegEx.InternalToken;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Base;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instr;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instr.Timer;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
	internal partial class PlusSequence
	{
		#region S68: local data DBx_DBn / BBj[ref = addr_neg] / LOAD  

		/// <summary>
		/// S68: local data DBx_DBn / BBj[ref = addr_neg] / LOAD 
		/// </summary>
		Sequence S68(IAwlStatement Statement)
		{
			// The break instruction is added before any PlusStatement of this sequence is created.
			if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);
			//fwait (AC2,AC1);
			//mov_b [ptr,AC0];
			//lar2 LocalSlot32_1 (==AR_OFFSET +/- 0.0) -> [loc32_1]
			//mov_b INDIRECT[ptr + loc32_1] -> [AC1]

			//fwait (AC2,AC1);
			IPlusStatement mov_b12 = null;
			// Accumulators 2 and 1 are fetched once and reused: the first LOAD_ACC_1 takes both,
			// and the final load writes accumulator 1.
			INativeIdent natAC2 = GetACCU(2);
			INativeIdent natAC1 = GetACCU(1);
			//mov_b [ptr,AC0];
			IPlusStatement mov_bpre68 = null;
			// The local pointer is both the destination of the Block_Address statement and the
			// base of the indirect operand below, so the two must be the same ident.
			INativeIdent locPtr = GetLocalPtr();
			IIdent locSimaticArea = SIMATIC_AREA(Statement, 0);
			//lar2 LocalSlot32_1 (==AR_OFFSET +/- 0.0) -> [loc32_1]
			IPlusStatement lar268 = null;
			INativeIdent natLocSlot32_1 = GetLocalSlot(Location.T2);
			// The AR offset slot and the first operand feed the LOAD_32 below; if that operand is
			// not an IConstant, the 'as' cast leaves constNeg null and null is passed on.
			INativeIdent natLocSlot32Neg = LOCAL_SLOT32_AR_OFFSET(Statement);
			IConstant constNeg = Statement.Operands[0].Operand as IConstant;
			//mov_b INDIRECT[ptr + LocalSlot32_1] -> [AC1]
			INativeIndirect natIndirectPtrNeg = INDIRECT_PTR_SLOT_OFFSET(locPtr, natLocSlot32_1);
			INativeIdent natLocSlot8s1_AR = LOCAL_SLOT8_AR_RANGE(Statement);
			IPlusStatement mov_b168 = null;

			//fwait (AC2,AC1);
			mov_b12 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_1);
			// Types[0] is fixed to BYTE here; only the final load also sets Types[1].
			mov_b12.Types[0] = TypeClass.BYTE;
			mov_b12.SetOperand(0, 0, natAC2);
			mov_b12.SetOperand(1, 0, natAC1);
			//mov_b [ptr,AC0];
			mov_bpre68 = NewPlusStatement(Statement, PlusOperator.Block_Address);
			mov_bpre68.SetOperand(0, 0, locPtr);
			// Of the operands set so far, only this area operand draws a debug-info uid; the
			// others pass 0.
			mov_bpre68.SetOperand(1, GetNextDebugInfoUid(Statement.UId), locSimaticArea);
			//lar2 LocalSlot32_1 (==AR_OFFSET +/- 0.0) -> [loc32_1]
			lar268 = NewPlusStatement(Statement, PlusOperator.LOAD_32);
			// LOAD_32 is typed DWORD and writes the 32-bit slot in operand 0 from the AR offset
			// slot in operand 1 and the constant in operand 2.
			lar268.Types[0] = TypeClass.DWORD;
			lar268.SetOperand(0, 0, natLocSlot32_1);
			lar268.SetOperand(1, 0, natLocSlot32Neg);
			lar268.SetOperand(2, 0, constNeg);

			// Debug reads are requested after the slot is written and before the load that uses
			// it: the value through the indirect operand, the 32-bit slot as BYTE and the 8-bit AR
			// slot as WORD.
			IDebugValue v1_88_regular = DebugInfo.Read(natIndirectPtrNeg);
			IDebugValue v2_88_regular = DebugInfo.Read(natLocSlot32_1, TypeClass.BYTE);
			IDebugValue v3_88_regular = DebugInfo.Read(natLocSlot8s1_AR, TypeClass.WORD);

			//mov_b INDIRECT[ptr + LocalSlot32_1] -> [AC1]
			mov_b168 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_2);
			mov_b168.Types[0] = TypeClass.BYTE;
			// Types[1] follows Statement.Width through GetOperandTypeFromWidth, while Types[0]
			// stays BYTE.
			mov_b168.Types[1] = GetOperandTypeFromWidth(Statement.Width);
			mov_b168.SetOperand(0, 0, natAC1);
			// A second call to GetNextDebugInfoUid gives the indirect source its own uid, separate
			// from the one drawn for the area operand.
			mov_b168.SetOperand(1, GetNextDebugInfoUid(Statement.UId), natIndirectPtrNeg);

			DisplayRlo(Statement, RLO_INFO);
			DisplayValue(Statement, OPERAND_INFO, v1_88_regular, GetOperandTypeFromDebugValue(v1_88_regular));
			// Two address parts are shown here, the WORD read of the 8-bit AR slot and the BYTE
			// read of the 32-bit slot; S70 and S71 pass only the slot.
			DisplayAddress(Statement, EXTRA_INFO, v3_88_regular, v2_88_regular);
			// Returning the method group converts it to a Sequence delegate.
			return S68;
		}

		#endregion

		#region S70: local data [DBx_DBn] / BBj[ref = addr_neg] / LOAD

		/// <summary>
		/// S70: local data [DBx_DBn] / BBj[ref = addr_neg] / LOAD
		/// </summary>
		Sequence S70(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);
			//fwait (AC2,AC1);
			//lar1 LocalSlot32_1 (== -24n) -> [ar1]
			//mov_b INDIRECT[DB_REG/DI_REG + LocalSlot32_1] -> [AC1]

			//fwait (AC2,AC1);
			IPlusStatement mov_b12 = null;
			INativeIdent natAC2 = GetACCU(2);
			INativeIdent natAC1 = GetACCU(1);
			//lar1 LocalSlot32_1 (== -24n) -> [ar1]
			IPlusStatement lar168 = null;
			INativeIdent natLocSlot32_1 = GetLocalSlot(Location.T2);
			// 16777215 is 2^24 − 1, a UDINT with the low 24 bits set; it becomes operand 1 of the
			// LOAD_1 below.
			IConstant constAddrMask = GetConstant(TypeClass.UDINT, 16777215L);
			// The first operand is used as a plain IIdent here, not cast to IConstant as in S68.
			IIdent arPtrConstIdent = Statement.Operands[0].Operand;
			//mov_b INDIRECT[DB_REG/DI_REG + LocalSlot32_1] -> [AC1]
			INativeIdent natDB_DI_Reg = GetDB_DI_Reg(Statement.Range);
			INativeIndirect natIndirectDB_DI_Reg = INDIRECT_PTR_SLOT_OFFSET(natDB_DI_Reg, natLocSlot32_1);
			IPlusStatement mov_b168 = null;

			//fwait (AC2,AC1);
			mov_b12 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_1);
			mov_b12.Types[0] = TypeClass.BYTE;
			mov_b12.SetOperand(0, 0, natAC2);
			mov_b12.SetOperand(1, 0, natAC1);
			//lar1 LocalSlot32_1 (== -24n) -> [ar1]
			lar168 = NewPlusStatement(Statement, PlusOperator.LOAD_1);
			// LOAD_1 is typed BYTE, unlike the DWORD LOAD_32 of S68 and S73, although it writes
			// the same 32-bit slot.
			lar168.Types[0] = TypeClass.BYTE;
			lar168.SetOperand(0, 0, natLocSlot32_1);
			lar168.SetOperand(1, 0, constAddrMask);
			// This operand passes uid 0, so only the indirect source draws a debug uid in this
			// method; S71 differs from it in exactly this point.
			lar168.SetOperand(2, 0, arPtrConstIdent);

			// Both reads are requested after LOAD_1 and before the load that goes through the
			// slot.
			IDebugValue v1_88_regular = DebugInfo.Read(natIndirectDB_DI_Reg);
			IDebugValue v2_88_regular = DebugInfo.Read(natLocSlot32_1, TypeClass.BYTE);

			//mov_b INDIRECT[DB_REG/DI_REG + LocalSlot32_1] -> [AC1]
			mov_b168 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_2);
			mov_b168.Types[0] = TypeClass.BYTE;
			mov_b168.Types[1] = GetOperandTypeFromWidth(Statement.Width);
			mov_b168.SetOperand(0, 0, natAC1);
			mov_b168.SetOperand(1, GetNextDebugInfoUid(Statement.UId), natIndirectDB_DI_Reg);

			DisplayRlo(Statement, RLO_INFO);
			DisplayValue(Statement, OPERAND_INFO, v1_88_regular, GetOperandTypeFromDebugValue(v1_88_regular));
			// Only the 32-bit slot read is shown as the address; no AR slot is read in this
			// method.
			DisplayAddress(Statement, EXTRA_INFO, v2_88_regular);
			return S70;
		}

		#endregion

		#region S71: local data [DBx_DBn] / BBj[ref = addr]  / LOAD  

		/// <summary>
		/// S71: local data [DBx_DBn] / BBj[ref = addr]  / LOAD
		/// </summary>
		Sequence S71(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);
			//fwait (AC2,AC1);
			//lar1 LocalSlot32_1 (==24n>0) -> [ar1]
			//mov_b INDIRECT[DB_REG/DI_REG + LocalSlot32_1] -> [AC1]

			//fwait (AC2,AC1);
			IPlusStatement mov_b12 = null;
			INativeIdent natAC2 = GetACCU(2);
			INativeIdent natAC1 = GetACCU(1);
			//lar1 LocalSlot32_1 (==24n>0) -> [ar1]
			IPlusStatement lar1 = null;
			INativeIdent natLocSlot32_1 = GetLocalSlot(Location.T2);
			IConstant constAddrMask = GetConstant(TypeClass.UDINT, 16777215L);
			// As in S70, the first operand is taken uncast as the source of the slot load.
			IIdent arPtrIdent = Statement.Operands[0].Operand;
			//mov_b INDIRECT[DB_REG/DI_REG + LocalSlot32_1] -> [AC1]
			INativeIdent natDB_DI_Reg = GetDB_DI_Reg(Statement.Range);
			INativeIndirect natIndirectDB_DI_Reg = INDIRECT_PTR_SLOT_OFFSET(natDB_DI_Reg, natLocSlot32_1);
			IPlusStatement mov_b68 = null;

			//fwait (AC2,AC1);
			mov_b12 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_1);
			mov_b12.Types[0] = TypeClass.BYTE;
			mov_b12.SetOperand(0, 0, natAC2);
			mov_b12.SetOperand(1, 0, natAC1);
			//lar1 LocalSlot32_1 (==24n>0) -> [ar1]
			lar1 = NewPlusStatement(Statement, PlusOperator.LOAD_1);
			lar1.Types[0] = TypeClass.BYTE;
			lar1.SetOperand(0, 0, natLocSlot32_1);
			lar1.SetOperand(1, 0, constAddrMask);
			// Unlike S70, this operand draws a debug uid, so S71 draws two uids per statement:
			// this one first, then the one for the indirect source.
			lar1.SetOperand(2, GetNextDebugInfoUid(Statement.UId), arPtrIdent);

			IDebugValue v1_88_regular = DebugInfo.Read(natIndirectDB_DI_Reg);
			IDebugValue v2_88_regular = DebugInfo.Read(natLocSlot32_1, TypeClass.BYTE);

			//mov_b INDIRECT[DB_REG/DI_REG + LocalSlot32_1] -> [AC1]
			mov_b68 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_2);
			mov_b68.Types[0] = TypeClass.BYTE;
			mov_b68.Types[1] = GetOperandTypeFromWidth(Statement.Width);
			mov_b68.SetOperand(0, 0, natAC1);
			mov_b68.SetOperand(1, GetNextDebugInfoUid(Statement.UId), natIndirectDB_DI_Reg);

			DisplayRlo(Statement, RLO_INFO);
			DisplayValue(Statement, OPERAND_INFO, v1_88_regular, GetOperandTypeFromDebugValue(v1_88_regular));
			DisplayAddress(Statement, EXTRA_INFO, v2_88_regular);
			return S71;
		}

		#endregion

		#region S73: local data DBx_DBn / BBx[const_addr_neg] / LOAD 

		/// <summary>
		/// S73: local data DBx_DBn / BBx[const_addr_neg] / LOAD 
		/// </summary>
		Sequence S73(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);
			//fwait (AC2,AC1);
			//lar2 LocalSlot32_1 (=) -> [loc32_1]
			//mov_b INDIRECT[DB_REG/DI_REG + loc32_1] -> [AC1]

			//fwait (AC2,AC1);
			IPlusStatement mov_b12 = null;
			INativeIdent natAC2 = GetACCU(2);
			INativeIdent natAC1 = GetACCU(1);
			IPlusStatement lar268 = null;
			INativeIdent natLocSlot32_1 = GetLocalSlot(Location.T2);
			// The slot and constant are the same as in S68, but the indirect base is the register
			// chosen by Statement.Range rather than a pointer set by Block_Address.
			INativeIdent natLocSlot32Neg = LOCAL_SLOT32_AR_OFFSET(Statement);
			// If the first operand is not an IConstant, constNeg is null and is passed to the
			// LOAD_32 as such.
			IConstant constNeg = Statement.Operands[0].Operand as IConstant;
			INativeIdent natDB_DI_Reg = GetDB_DI_Reg(Statement.Range);
			INativeIndirect natIndirectDB_DI_RegNeg = INDIRECT_PTR_SLOT_OFFSET(natDB_DI_Reg, natLocSlot32_1);
			INativeIdent natLocSlot8s1_AR = LOCAL_SLOT8_AR_RANGE(Statement);
			//mov_b INDIRECT[DB_REG/DI_REG + loc32_1] -> [AC1]
			IPlusStatement mov_b168 = null;

			//fwait (AC2,AC1);
			mov_b12 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_1);
			mov_b12.Types[0] = TypeClass.BYTE;
			mov_b12.SetOperand(0, 0, natAC2);
			mov_b12.SetOperand(1, 0, natAC1);
			lar268 = NewPlusStatement(Statement, PlusOperator.LOAD_32);
			lar268.Types[0] = TypeClass.DWORD;
			lar268.SetOperand(0, 0, natLocSlot32_1);
			lar268.SetOperand(1, 0, natLocSlot32Neg);
			lar268.SetOperand(2, 0, constNeg);

			IDebugValue v1_88_regular = DebugInfo.Read(natIndirectDB_DI_RegNeg);
			IDebugValue v2_88_regular = DebugInfo.Read(natLocSlot32_1, TypeClass.BYTE);
			// The 8-bit AR slot is read only for the address display; no statement in this method
			// writes it.
			IDebugValue v3_88_regular = DebugInfo.Read(natLocSlot8s1_AR, TypeClass.WORD);

			//mov_b INDIRECT[DB_REG/DI_REG + loc32_1] -> [AC1]
			mov_b168 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_2);
			mov_b168.Types[0] = TypeClass.BYTE;
			mov_b168.Types[1] = GetOperandTypeFromWidth(Statement.Width);
			mov_b168.SetOperand(0, 0, natAC1);
			// Only this indirect source draws a debug uid in S73; every other operand passes 0.
			mov_b168.SetOperand(1, GetNextDebugInfoUid(Statement.UId), natIndirectDB_DI_RegNeg);

			DisplayRlo(Statement, RLO_INFO);
			DisplayValue(Statement, OPERAND_INFO, v1_88_regular, GetOperandTypeFromDebugValue(v1_88_regular));
			DisplayAddress(Statement, EXTRA_INFO, v3_88_regular, v2_88_regular);
			return S73;
		}

		#endregion

		#region S79: DB_REG/DI_REG / DBx_DBn / BBj[ref = var]  / LOAD

		/// <summary>
		/// S79: DB_REG/DI_REG / DBx_DBn / BBj[ref = var]  / LOAD
		/// </summary>
		Sequence S79(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);
			//fwait (AC2,AC1);
			//addr_pack [ptr, LocalSlot8_1, 0, DB_REG, DI_REG];
			//lar2 LocalSlot32_1 -> [loc32_1]
			//mov_b INDIRECT[ptr + loc32_1] -> [AC1]

			//fwait (AC2,AC1);
			IPlusStatement mov_b12 = null;
			INativeIdent natAC2 = GetACCU(2);
			INativeIdent natAC1 = GetACCU(1);
			//addr_pack [ptr, LocalSlot8_1, 0, DB_REG, DI_REG];
			IPlusStatement addr_pack60 = null;
			INativeIdent locPtr = GetLocalPtr();
			INativeIdent natLocSlot8s1_AR = LOCAL_SLOT8_AR_RANGE(Statement);
			// A UDINT constant 0 that goes between the 8-bit slot and the two block registers in
			// the ADDR_PACK below.
			IConstant natTargetAddrRegCost0 = GetConstant(TypeClass.UDINT, 0);
			INativeIdent natDB_REG = GetDB_REG();
			INativeIdent natDI_REG = GetDI_REG();
			//lar2 LocalSlot32_1 -> [loc32_1]
			IPlusStatement lar268 = null;
			INativeIdent natLocSlot32_1 = GetLocalSlot(Location.T2);
			INativeIdent natLocSlot32Neg = LOCAL_SLOT32_AR_OFFSET(Statement);
			IConstant constNeg = Statement.Operands[0].Operand as IConstant;
			// The indirect operand uses the pointer that ADDR_PACK fills, so the ADDR_PACK must be
			// emitted before the final load.
			INativeIndirect natIndirectPtrNeg = INDIRECT_PTR_SLOT_OFFSET(locPtr, natLocSlot32_1);
			//mov_b INDIRECT[ptr + loc32_1] -> [AC1]
			IPlusStatement mov_b168 = null;

			//fwait (AC2,AC1);
			mov_b12 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_1);
			mov_b12.Types[0] = TypeClass.BYTE;
			mov_b12.SetOperand(0, 0, natAC2);
			mov_b12.SetOperand(1, 0, natAC1);
			//addr_pack [ptr, LocalSlot8_1, 0, DB_REG, DI_REG];
			addr_pack60 = NewPlusStatement(Statement, PlusOperator.ADDR_PACK);
			addr_pack60.SetOperand(0, 0, locPtr);
			addr_pack60.SetOperand(1, 0, natLocSlot8s1_AR);
			addr_pack60.SetOperand(2, 0, natTargetAddrRegCost0);
			addr_pack60.SetOperand(3, 0, natDB_REG);
			addr_pack60.SetOperand(4, 0, natDI_REG);
			//lar2 LocalSlot32_1 -> [loc32_1]
			lar268 = NewPlusStatement(Statement, PlusOperator.LOAD_32);
			lar268.Types[0] = TypeClass.DWORD;
			lar268.SetOperand(0, 0, natLocSlot32_1);
			lar268.SetOperand(1, 0, natLocSlot32Neg);
			lar268.SetOperand(2, 0, constNeg);

			IDebugValue v1_88_regular = DebugInfo.Read(natIndirectPtrNeg);
			IDebugValue v2_88_regular = DebugInfo.Read(natLocSlot32_1, TypeClass.BYTE);
			// The 8-bit AR slot is both an ADDR_PACK input and read as WORD for the address
			// display.
			IDebugValue v3_88_regular = DebugInfo.Read(natLocSlot8s1_AR, TypeClass.WORD);

			//mov_b INDIRECT[ptr + loc32_1] -> [AC1]
			mov_b168 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_2);
			mov_b168.Types[0] = TypeClass.BYTE;
			mov_b168.Types[1] = GetOperandTypeFromWidth(Statement.Width);
			mov_b168.SetOperand(0, 0, natAC1);
			// The indirect source is the only operand in S79 that draws a debug uid.
			mov_b168.SetOperand(1, GetNextDebugInfoUid(Statement.UId), natIndirectPtrNeg);

			DisplayRlo(Statement, RLO_INFO);
			DisplayValue(Statement, OPERAND_INFO, v1_88_regular, GetOperandTypeFromDebugValue(v1_88_regular));
			DisplayAddress(Statement, EXTRA_INFO, v3_88_regular, v2_88_regular);
			return S79;
		}

		#endregion

		#region S82: DBx_DBn / local data [DBx_DBn] / BBj[ref = tmp]  / LOAD

		/// <summary>
		/// S82: DBx_DBn / local data [DBx_DBn] / BBj[ref = tmp]  / LOAD
		/// </summary>
		Sequence S82(IAwlStatement Statement)
		{
			if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);
			//fwait (AC2,AC1);
			//mov_b tmp -> [AC1]

			//fwait (AC2,AC1);
			IPlusStatement mov_b12 = null;
			INativeIdent natAC2 = GetACCU(2);
			INativeIdent natAC1 = GetACCU(1);
			//mov_b tmp -> [AC1]
			IPlusStatement mov_b68 = null;
			// The operand is loaded directly; no address slot or indirect operand is built for it.
			IIdent natTmpIdent = Statement.Operands[0].Operand;

			//fwait (AC2,AC1);
			mov_b12 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_1);
			mov_b12.Types[0] = TypeClass.BYTE;
			mov_b12.SetOperand(0, 0, natAC2);
			mov_b12.SetOperand(1, 0, natAC1);

			// The value is read from the operand ident itself rather than through an indirect.
			IDebugValue v1_88_regular = DebugInfo.Read(natTmpIdent);

			//mov_b tmp -> [AC1]
			mov_b68 = NewPlusStatement(Statement, PlusOperator.LOAD_ACC_1);
			mov_b68.Types[0] = TypeClass.BYTE;
			mov_b68.SetOperand(0, 0, natAC1);
			mov_b68.SetOperand(1, GetNextDebugInfoUid(Statement.UId), natTmpIdent);

			DisplayRlo(Statement, RLO_INFO);
			DisplayValue(Statement, OPERAND_INFO, v1_88_regular, GetOperandTypeFromDebugValue(v1_88_regular));
			// SetRealStatement ties the debug read to operand 1 of the second load with
			// KeepReadOperandAlive, and no DisplayAddress call is made since no address is
			// computed.
			SetRealStatement(v1_88_regular, mov_b68, 1, RealStatementLinkMode.KeepReadOperandAlive);
			return S82;
		}

		#endregion
	}
}
