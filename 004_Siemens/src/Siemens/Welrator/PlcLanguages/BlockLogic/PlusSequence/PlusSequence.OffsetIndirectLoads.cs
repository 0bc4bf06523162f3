#pragma warning disable 1591

using System;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using CodeGenPlus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using DebugCompiler = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    // Inside the namespace: the group's namespace BlockLogic.MC7plus would hide it outside.
    using MC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    /// *********************************************************************************
    ///                              Exported Functions
    /// *********************************************************************************
    #region Exported_Functions

    partial class PlusSequence
    {
        /// <summary>
        /// +DBD, +DID.
        /// </summary>
        PlusSequence.Sequence S40(IAwlStatement Statement)
        {
            // The breakpoint is emitted before any generated operation so that execution halts
            // ahead of the address load and the addition, while every value shown for the
            // statement still reflects the state before it runs.
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement stmt;

            // => ptr := #slot_area_addr;
            Ident.INativeIdent ptr = GetLocalPtr();
            // The area address is loaded into a fresh local pointer because the indirect access
            // below needs a base held in a native ident, not the area ident itself.
            Ident.IIdent slot_area_addr = SIMATIC_AREA(Statement);

            // => #slot := #const + #operand;
            IPlusStatement stmt1;
            Ident.INativeIdent slot = GetLocalSlot(MC7plus.Location.L);
            // The operand is added to this constant rather than copied, so the slot holds
            // 0x00FFFFFF + operand; for example an operand of 4 gives 0x01000003, and that sum is
            // the offset used by the indirect load below.
            Ident.IConstant constant = GetConstant(typeClass.cInt, 0x00FFFFFF);
            Ident.IIdent operand = Statement.Operands[0].Operand;

            // => #accu := ind_ptr + (slot + 0); 
            IPlusStatement stmt2;
            Ident.INativeIndirect ind_ptr = INDIRECT_PTR_SLOT_OFFSET(ptr, slot);
            Ident.INativeIdent accu = GetACCU(1);

            // The order must stay: ptr has to hold the area address and slot has to hold the
            // offset before the indirect load reads through them, or the load uses stale values.
            stmt = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_LD_ADR);
            stmt.SetOperand(0, ptr);
            // Only the area address and the indirect load take debug info uids here, unlike S41,
            // which also gives one to the operand of the addition.
            stmt.SetOperand(1, GetNextDebugInfoUid(Statement.UId), slot_area_addr);
            stmt1 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_ADD_I32);
            stmt1.Types[0] = typeClass.cDInt;
            stmt1.SetOperand(0, slot);
            stmt1.SetOperand(1, constant);
            stmt1.SetOperand(2, operand);
            stmt2 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_L);
            stmt2.Types[0] = typeClass.cDInt;
            stmt2.SetOperand(0, GetNextDebugInfoUid(Statement.UId), ind_ptr);
            stmt2.SetOperand(1, accu);

            // *** And Debug instruction...
            DebugCompiler.IDebugValue value = DebugInfo.Read(ind_ptr, typeClass.cDInt);
            DebugCompiler.IDebugValue debugValue = DebugInfo.Read(slot, typeClass.cDInt);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, value, typeClass.cDInt);
            DisplayAddress(Statement, EXTRA_INFO, debugValue);

            // Each sequence returns a delegate to itself, so the caller receives the same
            // translation again for the next statement of this kind.
            return (new PlusSequence.Sequence(S40));
        }


        /// <summary>
        /// +DBW, +DIW.
        /// </summary>
        PlusSequence.Sequence S41(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement stmt;

            // => ptr := #slot_area_addr;
            Ident.INativeIdent ptr = GetLocalPtr();
            Ident.IIdent slot_area_addr = SIMATIC_AREA(Statement);

            // => #slot := #const + #operand;
            IPlusStatement stmt1;
            Ident.INativeIdent slot = GetLocalSlot(MC7plus.Location.L);
            Ident.IConstant constant = GetConstant(typeClass.cInt, 0x00FFFFFF);
            Ident.IIdent operand = Statement.Operands[0].Operand;

            // => #accu := ind_ptr + (slot + 0); 
            IPlusStatement stmt2;
            Ident.INativeIndirect ind_ptr = INDIRECT_PTR_SLOT_OFFSET(ptr, slot);
            Ident.INativeIdent accu = GetACCU(1);

            stmt = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_LD_ADR);
            stmt.SetOperand(0, ptr);
            stmt.SetOperand(1, GetNextDebugInfoUid(Statement.UId), slot_area_addr);
            stmt1 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_ADD_I32);
            stmt1.Types[0] = typeClass.cDInt;
            stmt1.SetOperand(0, slot);
            stmt1.SetOperand(1, constant);
            // Here the added operand carries its own debug info uid, so three uids are drawn in
            // this sequence against two in S40; each call takes the next one in order.
            stmt1.SetOperand(2, GetNextDebugInfoUid(Statement.UId), operand);
            stmt2 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_L);
            stmt2.Types[0] = typeClass.cDInt;
            stmt2.SetOperand(0, GetNextDebugInfoUid(Statement.UId), ind_ptr);
            stmt2.SetOperand(1, accu);

            // *** And Debug instruction...
            DebugCompiler.IDebugValue value = DebugInfo.Read(ind_ptr, typeClass.cDInt);
            DebugCompiler.IDebugValue debugValue = DebugInfo.Read(slot, typeClass.cDInt);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, value, typeClass.cDInt);
            DisplayAddress(Statement, EXTRA_INFO, debugValue);

            return (new PlusSequence.Sequence(S41));
        }


        /// <summary>
        /// +AR.
        /// </summary>
        PlusSequence.Sequence S43(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement stmt;

            // => ptr := #slot_area_addr;
            Ident.INativeIdent ptr = GetLocalPtr();
            Ident.IIdent slot_area_addr = SIMATIC_AREA(Statement);

            // => #slot := #r1;
            IPlusStatement stmt1;
            Ident.INativeIdent slot = GetLocalSlot(MC7plus.Location.L);
            Ident.INativeIdent r1 = LOCAL_SLOT32_AR_OFFSET(Statement);
            // The operand is cast to a constant; if it is not a constant the cast gives null, and
            // that null is passed on as the third operand of the move.
            Ident.IConstant operand = Statement.Operands[0].Operand as Ident.IConstant;

            // => #accu := ind_ptr + (slot + 0); 
            IPlusStatement stmt2;
            Ident.INativeIndirect ind_ptr = INDIRECT_PTR_SLOT_OFFSET(ptr, slot);
            Ident.INativeIdent accu = GetACCU(1);
            // The byte range slot of the address register is read only for display, so the
            // debugger can show which area the register points into next to the offset.
            Ident.INativeIdent range = LOCAL_SLOT8_AR_RANGE(Statement);

            stmt = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_LD_ADR);
            stmt.SetOperand(0, ptr);
            stmt.SetOperand(1, GetNextDebugInfoUid(Statement.UId), slot_area_addr);
            // A pointer move replaces the addition used for data-block offsets: the address
            // register offset r1 and the constant operand are combined into the slot.
            stmt1 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_MOVE_ANY);
            stmt1.Types[0] = typeClass.cPointer;
            stmt1.SetOperand(0, slot);
            stmt1.SetOperand(1, r1);
            stmt1.SetOperand(2, operand);
            stmt2 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_L);
            stmt2.Types[0] = typeClass.cDInt;
            stmt2.SetOperand(0, GetNextDebugInfoUid(Statement.UId), ind_ptr);
            stmt2.SetOperand(1, accu);

            // *** And Debug instruction...
            DebugCompiler.IDebugValue value = DebugInfo.Read(ind_ptr, typeClass.cDInt);
            // The slot is read as DInt even though it was written by a pointer-typed move, so the
            // displayed address is the raw 32-bit offset.
            DebugCompiler.IDebugValue debugValue = DebugInfo.Read(slot, typeClass.cDInt);
            DebugCompiler.IDebugValue rangeValue = DebugInfo.Read(range, typeClass.cByte);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, value, typeClass.cDInt);
            // Unlike the data-block forms, the address display takes both the range byte and the
            // offset, in that order.
            DisplayAddress(Statement, EXTRA_INFO, rangeValue, debugValue);

            return (new PlusSequence.Sequence(S43));
        }


        /// *********************************************************************************
        ///                  *** Single Region Direct Addressing ***
        /// *********************************************************************************


        /// <summary>
        /// +DBD, +DID.
        /// </summary>
        PlusSequence.Sequence S45(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement stmt;

            // => #slot := #const + #operand;
            IPlusStatement stmt1;
            Ident.INativeIdent slot = GetLocalSlot(MC7plus.Location.L);
            Ident.IConstant constant = GetConstant(typeClass.cInt, 0x00FFFFFF);
            Ident.IIdent operand = Statement.Operands[0].Operand;

            // => #accu := didb_reg + (slot + 0);
            Ident.INativeIdent didb_reg = GetDB_DI_Reg(Statement.Range);
            Ident.INativeIndirect ind_ptr = INDIRECT_PTR_SLOT_OFFSET(didb_reg, slot);
            Ident.INativeIdent accu = GetACCU(1);

            // Only two operations are emitted here because the base register already holds the
            // area address; the addition must come before the load that reads through slot.
            stmt = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_ADD_I32);
            stmt.Types[0] = typeClass.cDInt;
            stmt.SetOperand(0, slot);
            stmt.SetOperand(1, constant);
            stmt.SetOperand(2, operand);
            stmt1 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_L);
            stmt1.Types[0] = typeClass.cDInt;
            stmt1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), ind_ptr);
            stmt1.SetOperand(1, accu);

            // *** And Debug instruction...
            DebugCompiler.IDebugValue value = DebugInfo.Read(ind_ptr, typeClass.cDInt);
            DebugCompiler.IDebugValue debugValue = DebugInfo.Read(slot, typeClass.cDInt);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, value, typeClass.cDInt);
            DisplayAddress(Statement, EXTRA_INFO, debugValue);

            return (new PlusSequence.Sequence(S45));
        }


        /// <summary>
        /// +DBW, +DIW.
        /// </summary>
        PlusSequence.Sequence S46(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement stmt;

            // => #slot := #const + #operand;
            IPlusStatement stmt1;
            Ident.INativeIdent slot = GetLocalSlot(MC7plus.Location.L);
            Ident.IConstant constant = GetConstant(typeClass.cInt, 0x00FFFFFF);
            Ident.IIdent operand = Statement.Operands[0].Operand;

            // => #accu := didb_reg + (slot + 0);
            Ident.INativeIdent didb_reg = GetDB_DI_Reg(Statement.Range);
            Ident.INativeIndirect ind_ptr = INDIRECT_PTR_SLOT_OFFSET(didb_reg, slot);
            Ident.INativeIdent accu = GetACCU(1);

            stmt = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_ADD_I32);
            stmt.Types[0] = typeClass.cDInt;
            stmt.SetOperand(0, slot);
            stmt.SetOperand(1, constant);
            stmt.SetOperand(2, GetNextDebugInfoUid(Statement.UId), operand);
            stmt1 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_L);
            stmt1.Types[0] = typeClass.cDInt;
            stmt1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), ind_ptr);
            stmt1.SetOperand(1, accu);

            // *** And Debug instruction...
            DebugCompiler.IDebugValue value = DebugInfo.Read(ind_ptr, typeClass.cDInt);
            DebugCompiler.IDebugValue debugValue = DebugInfo.Read(slot, typeClass.cDInt);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, value, typeClass.cDInt);
            DisplayAddress(Statement, EXTRA_INFO, debugValue);

            return (new PlusSequence.Sequence(S46));
        }


        /// <summary>
        /// +AR.
        /// </summary>
        PlusSequence.Sequence S48(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement stmt;

            // => #slot := #r1;
            IPlusStatement stmt1;
            Ident.INativeIdent slot = GetLocalSlot(MC7plus.Location.L);
            Ident.INativeIdent r1 = LOCAL_SLOT32_AR_OFFSET(Statement);
            Ident.IConstant operand = Statement.Operands[0].Operand as Ident.IConstant;

            // => #accu := didb_reg + (slot + 0);
            Ident.INativeIdent didb_reg = GetDB_DI_Reg(Statement.Range);
            Ident.INativeIndirect ind_ptr = INDIRECT_PTR_SLOT_OFFSET(didb_reg, slot);
            Ident.INativeIdent accu = GetACCU(1);
            Ident.INativeIdent range = LOCAL_SLOT8_AR_RANGE(Statement);

            stmt = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_MOVE_ANY);
            stmt.Types[0] = typeClass.cPointer;
            stmt.SetOperand(0, slot);
            stmt.SetOperand(1, r1);
            stmt.SetOperand(2, operand);
            stmt1 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_L);
            stmt1.Types[0] = typeClass.cDInt;
            stmt1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), ind_ptr);
            stmt1.SetOperand(1, accu);

            // *** And Debug instruction...
            DebugCompiler.IDebugValue value = DebugInfo.Read(ind_ptr, typeClass.cDInt);
            DebugCompiler.IDebugValue debugValue = DebugInfo.Read(slot, typeClass.cDInt);
            DebugCompiler.IDebugValue rangeValue = DebugInfo.Read(range, typeClass.cByte);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, value, typeClass.cDInt);
            DisplayAddress(Statement, EXTRA_INFO, rangeValue, debugValue);

            return (new PlusSequence.Sequence(S48));
        }


        /// *********************************************************************************
        ///                 *** Address Register Addressing ***
        /// *********************************************************************************


        /// <summary>
        /// +0.
        /// </summary>
        PlusSequence.Sequence S54(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement stmt;

            // => ptr := #r2 + 0;
            Ident.INativeIdent ptr = GetLocalPtr();
            // Despite its name, this slot is the byte range of the address register; it goes to
            // the register-relative move as the area selector.
            Ident.INativeIdent slot = LOCAL_SLOT8_AR_RANGE(Statement);
            Ident.IConstant constant = GetConstant(typeClass.cInt, 0x00000000);
            Ident.INativeIdent didb_reg = GetDB_REG();
            Ident.INativeIdent didi_reg = GetDI_REG();

            // => #accu := ind_ptr + (slot + 0);
            IPlusStatement stmt1;
            // A second local slot holds the offset, kept apart from the range slot above, because
            // both are still read after the load for the debug display.
            Ident.INativeIdent timesSlot = GetLocalSlot(MC7plus.Location.L);
            Ident.INativeIdent r1 = LOCAL_SLOT32_AR_OFFSET(Statement);
            Ident.IConstant operand = Statement.Operands[0].Operand as Ident.IConstant;

            IPlusStatement stmt2;
            Ident.INativeIndirect ind_ptr = INDIRECT_PTR_SLOT_OFFSET(ptr, timesSlot);
            Ident.INativeIdent accu = GetACCU(1);

            // This move builds ptr from the range byte, a zero offset and both data-block
            // registers, so that a range naming either data block resolves through the matching
            // register.
            stmt = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_MOVE_R_ANY);
            stmt.SetOperand(0, ptr);
            stmt.SetOperand(1, slot);
            stmt.SetOperand(2, constant);
            stmt.SetOperand(3, didb_reg);
            stmt.SetOperand(4, didi_reg);
            // The offset has to be moved into timesSlot before the load, since ind_ptr adds
            // timesSlot to ptr.
            stmt1 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_MOVE_ANY);
            stmt1.Types[0] = typeClass.cPointer;
            stmt1.SetOperand(0, timesSlot);
            stmt1.SetOperand(1, r1);
            stmt1.SetOperand(2, operand);
            stmt2 = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_L);
            stmt2.Types[0] = typeClass.cDInt;
            stmt2.SetOperand(0, GetNextDebugInfoUid(Statement.UId), ind_ptr);
            stmt2.SetOperand(1, accu);

            // *** And Debug instruction...
            DebugCompiler.IDebugValue value = DebugInfo.Read(ind_ptr, typeClass.cDInt);
            DebugCompiler.IDebugValue debugValue = DebugInfo.Read(timesSlot, typeClass.cDInt);
            // The range is read as a byte from the same slot that fed the register-relative move,
            // so the display matches the area actually used.
            DebugCompiler.IDebugValue rangeValue = DebugInfo.Read(slot, typeClass.cByte);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, value, typeClass.cDInt);
            DisplayAddress(Statement, EXTRA_INFO, rangeValue, debugValue);

            return (new PlusSequence.Sequence(S54));
        }



        // DebugInfo repeats the property built from PlusSequence.DisplayAndArithmetic.cs (same type, IDebugValueSource);
        // RLO_INFO, OPERAND_INFO and EXTRA_INFO repeat the fields built from PlusSequence.StateTables.cs, which
        // also fill them from the DebugInfoColumn names (these three stand without a value).
#if DEBUGINFO_MEMBERS_OF_PLUSSEQUENCE_16
        /// <summary>
        /// Every sequence reads its debug values through this source; it must be set before any
        /// sequence runs, or the Read calls have nothing to read from.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo.IDebugValueSource DebugInfo
        {
            get; set;
        }


        readonly string RLO_INFO;
        readonly string OPERAND_INFO;
        readonly string EXTRA_INFO;
#endif
    }

    #endregion
}


/// *********************************************************************************

#pragma warning restore 1591
