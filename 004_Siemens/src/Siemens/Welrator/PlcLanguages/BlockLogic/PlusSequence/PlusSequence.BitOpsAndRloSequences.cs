namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.CodeGenPlus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>Plus sequences using sequence class.</summary>
    internal partial class PlusSequence
    {
        #region S3

        /// <summary>Plus sequence for a bit operation on a static (DB or DI) address. (S3_20)</summary>
        /// <remarks><para>S3_20:  Bit operation on static (from DB or DI) BOOL at address</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S3(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psLhsAssign = null;
            INativeIdent lhsLocal = this.GetLocalPtr();
            IIdent rhsStatic = this.SIMATIC_AREA(Statement, 0u);
            IPlusStatement psSrlAssign = null;
            INativeIdent lhsLocal1 = this.GetLocalSlot(Location.S5);
            // The 0xFFFFFF mask keeps only the low 24 bits of the operand address, clearing the
            // upper 8 bits before the value is used as a slot offset; for example 0x84000010
            // becomes 0x00000010.
            IConstant rhsConstant = this.GetConstant(TypeClass.FixedPoint32, 0xFFFFFF);
            IIdent rhsOperand = Statement.Operands[0].Operand;
            // The indirect pointer combines the area pointer in lhsLocal with the offset slot
            // lhsLocal1, so both statements below must be emitted before the jump-label statement
            // that reads through it.
            INativeIndirect indPtr1 = this.INDIRECT_PTR_SLOT_OFFSET(lhsLocal, lhsLocal1);
            IPlusStatement psJumpLabel = null;

            psLhsAssign = this.NewPlusStatement(Statement, PlusOperator.pidtPointerArea);
            psLhsAssign.SetOperand(0, 0, lhsLocal);
            // The debug info uid is taken from the statement's running counter, so the order of
            // GetNextDebugInfoUid calls in a sequence decides which uid each operand receives;
            // adding or moving a call shifts every later uid.
            psLhsAssign.SetOperand(1, this.GetNextDebugInfoUid(Statement.UId), rhsStatic);
            psSrlAssign = this.NewPlusStatement(Statement, PlusOperator.pidtBinaryOp_ClearLeftBits);
            psSrlAssign.Types[0] = TypeClass.Unsigned32Bit;
            psSrlAssign.SetOperand(0, 0, lhsLocal1);
            psSrlAssign.SetOperand(1, 0, rhsConstant);
            psSrlAssign.SetOperand(2, 0, rhsOperand);

            // S3_20
            IDebugValue actOperandValue1 = this.DebugInfo.Read(indPtr1, TypeClass.Bit);
            IDebugValue actOperandValue2 = this.DebugInfo.Read(lhsLocal1, TypeClass.Unsigned32Bit);

            // This statement carries the indirect bit operand with the last uid of the sequence;
            // the RLO is derived from the bit value read through indPtr1.
            psJumpLabel = this.NewPlusStatement(Statement);
            psJumpLabel.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), indPtr1);

            this.RloDebugValue = this.CalcRloByBitOperation(Statement, actOperandValue1);
            this.DisplayRlo(Statement, RLO_INFO);
            this.DisplayValue(Statement, OPERAND_INFO, actOperandValue1, TypeClass.Bit);
            // EXTRA_INFO shows the computed address offset read from the S5 slot as an unsigned 32
            // bit value.
            this.DisplayAddress(Statement, EXTRA_INFO, actOperandValue2);

            // Returning a delegate to this same method lets the caller recognise which sequence
            // produced the statements, so each S-method must return its own delegate and not a
            // neighbour's.
            return new PlusSequence.Sequence(this.S3);
        }

        #endregion S3

        #region S4

        /// <summary>Plus sequence for a bit operation on a static (DB or DI) address with debug info for the address. (S4_19)</summary>
        /// <remarks><para>S4_19:  Bit operation on static (from DB or DI) BOOL at address</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S4(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psLhsAssign = null;
            INativeIdent lhsLocal = this.GetLocalPtr();
            IIdent rhsStatic = this.SIMATIC_AREA(Statement, 0u);
            IPlusStatement psSrlAssign = null;
            INativeIdent lhsLocal1 = this.GetLocalSlot(Location.S5);
            IConstant rhsConstant = this.GetConstant(TypeClass.FixedPoint32, 0xFFFFFF);
            IIdent rhsOperand = Statement.Operands[0].Operand;
            INativeIndirect indPtr1 = this.INDIRECT_PTR_SLOT_OFFSET(lhsLocal, lhsLocal1);
            IPlusStatement psJumpLabel = null;

            psLhsAssign = this.NewPlusStatement(Statement, PlusOperator.pidtPointerArea);
            psLhsAssign.SetOperand(0, 0, lhsLocal);
            psLhsAssign.SetOperand(1, this.GetNextDebugInfoUid(Statement.UId), rhsStatic);
            psSrlAssign = this.NewPlusStatement(Statement, PlusOperator.pidtBinaryOp_ClearLeftBits);
            psSrlAssign.Types[0] = TypeClass.Unsigned32Bit;
            psSrlAssign.SetOperand(0, 0, lhsLocal1);
            psSrlAssign.SetOperand(1, 0, rhsConstant);
            // Unlike S3, the raw bit address operand gets its own debug info uid here, which is
            // the only difference between S3 and S4; keeping the uid calls in this order keeps
            // uids matching the debug values read below.
            psSrlAssign.SetOperand(2, this.GetNextDebugInfoUid(Statement.UId), rhsOperand);

            // S4_19
            IDebugValue actOperandValue1 = this.DebugInfo.Read(indPtr1, TypeClass.Bit);
            IDebugValue actOperandValue2 = this.DebugInfo.Read(lhsLocal1, TypeClass.Unsigned32Bit);

            psJumpLabel = this.NewPlusStatement(Statement);
            psJumpLabel.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), indPtr1);

            this.RloDebugValue = this.CalcRloByBitOperation(Statement, actOperandValue1);
            this.DisplayRlo(Statement, RLO_INFO);
            this.DisplayValue(Statement, OPERAND_INFO, actOperandValue1, TypeClass.Bit);
            this.DisplayAddress(Statement, EXTRA_INFO, actOperandValue2);

            return new PlusSequence.Sequence(this.S4);
        }

        #endregion S4

        #region S6

        /// <summary>Plus sequence for a bit operation on a static (DB or DI) indexed address. (S6_21)</summary>
        /// <remarks><para>S6_21:  Bit operation on static (from DB or DI) BOOL at address register indexed address</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S6(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psLhsAssign = null;
            INativeIdent lhsLocal = this.GetLocalPtr();
            IIdent rhsStatic = this.SIMATIC_AREA(Statement, 0u);
            IPlusStatement psSrlAssign = null;
            INativeIdent lhsLocal1 = this.GetLocalSlot(Location.S5);
            // The offset comes from the address register selected by the statement, and the
            // constant operand is added as a bit address, so the result in lhsLocal1 is register
            // offset plus the literal displacement.
            INativeIdent lhsLocal2 = this.LOCAL_SLOT32_AR_OFFSET(Statement);
            // The operand is cast with "as", so a non-constant operand yields null here and is
            // passed on as a null third operand.
            IConstant rhsOperand = Statement.Operands[0].Operand as IConstant;
            INativeIndirect indPtr1 = this.INDIRECT_PTR_SLOT_OFFSET(lhsLocal, lhsLocal1);
            INativeIdent lhsLocal3 = this.LOCAL_SLOT8_AR_RANGE(Statement);
            IPlusStatement psJumpLabel = null;

            psLhsAssign = this.NewPlusStatement(Statement, PlusOperator.pidtPointerArea);
            psLhsAssign.SetOperand(0, 0, lhsLocal);
            psLhsAssign.SetOperand(1, this.GetNextDebugInfoUid(Statement.UId), rhsStatic);
            psSrlAssign = this.NewPlusStatement(Statement, PlusOperator.pidtBinaryOp_SbrBoolean);
            psSrlAssign.Types[0] = TypeClass.BitAddress;
            psSrlAssign.SetOperand(0, 0, lhsLocal1);
            psSrlAssign.SetOperand(1, 0, lhsLocal2);
            psSrlAssign.SetOperand(2, 0, rhsOperand);

            // S6_21
            IDebugValue actOperandValue1 = this.DebugInfo.Read(indPtr1, TypeClass.Bit);
            IDebugValue actOperandValue2 = this.DebugInfo.Read(lhsLocal1, TypeClass.Unsigned32Bit);
            // The 8 bit range part of the address register is read so the editor can show the area
            // together with the offset.
            IDebugValue actOperandValue3 = this.DebugInfo.Read(lhsLocal3, TypeClass.FixedPoint8);

            psJumpLabel = this.NewPlusStatement(Statement);
            psJumpLabel.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), indPtr1);

            this.RloDebugValue = this.CalcRloByBitOperation(Statement, actOperandValue1);
            this.DisplayRlo(Statement, RLO_INFO);
            this.DisplayValue(Statement, OPERAND_INFO, actOperandValue1, TypeClass.Bit);
            // For indexed addresses the range value is passed before the offset, matching the
            // argument order used by S11 and S16.
            this.DisplayAddress(Statement, EXTRA_INFO, actOperandValue3, actOperandValue2);

            return new PlusSequence.Sequence(this.S6);
        }

        #endregion S6

        #region S8

        /// <summary>Plus sequence for a bit operation via the DB or DI register. (S8_19)</summary>
        /// <remarks><para>S8_19:  Bit operation on BOOL (from DB or DI register) at address</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S8(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psClaAssign = null;
            INativeIdent lhsLocal = this.GetLocalSlot(Location.S5);
            IConstant rhsConstant = this.GetConstant(TypeClass.FixedPoint32, 0xFFFFFF);
            IIdent rhsOperand = Statement.Operands[0].Operand;
            // The DB or DI register is chosen by the statement's range, so the bit is addressed
            // relative to the open block instead of a pointer built from SIMATIC_AREA.
            INativeIdent rhsRegister1 = this.GetDB_DI_Reg(Statement.Range);
            INativeIndirect indPtr1 = this.INDIRECT_PTR_SLOT_OFFSET(rhsRegister1, lhsLocal);
            IPlusStatement psJumpLabel = null;

            psClaAssign = this.NewPlusStatement(Statement, PlusOperator.pidtBinaryOp_ClearLeftBits);
            psClaAssign.Types[0] = TypeClass.Unsigned32Bit;
            psClaAssign.SetOperand(0, 0, lhsLocal);
            psClaAssign.SetOperand(1, 0, rhsConstant);
            psClaAssign.SetOperand(2, 0, rhsOperand);

            // S8_19
            IDebugValue actOperandValue1 = this.DebugInfo.Read(indPtr1, TypeClass.Bit);
            IDebugValue actOperandValue2 = this.DebugInfo.Read(lhsLocal, TypeClass.Unsigned32Bit);

            psJumpLabel = this.NewPlusStatement(Statement);
            psJumpLabel.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), indPtr1);

            this.RloDebugValue = this.CalcRloByBitOperation(Statement, actOperandValue1);
            this.DisplayRlo(Statement, RLO_INFO);
            this.DisplayValue(Statement, OPERAND_INFO, actOperandValue1, TypeClass.Bit);
            this.DisplayAddress(Statement, EXTRA_INFO, actOperandValue2);

            return new PlusSequence.Sequence(this.S8);
        }

        #endregion S8

        #region S9

        /// <summary>Plus sequence for a bit operation via the DB or DI register with debug info for the address. (S9_19)</summary>
        /// <remarks><para>S9_19:  Bit operation on BOOL (from DB or DI register) at address</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S9(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psClaAssign = null;
            INativeIdent lhsLocal = this.GetLocalSlot(Location.S5);
            IConstant rhsConstant = this.GetConstant(TypeClass.FixedPoint32, 0xFFFFFF);
            IIdent rhsOperand = Statement.Operands[0].Operand;
            INativeIdent rhsRegister1 = this.GetDB_DI_Reg(Statement.Range);
            INativeIndirect indPtr1 = this.INDIRECT_PTR_SLOT_OFFSET(rhsRegister1, lhsLocal);
            IPlusStatement psJumpLabel = null;

            psClaAssign = this.NewPlusStatement(Statement, PlusOperator.pidtBinaryOp_ClearLeftBits);
            psClaAssign.Types[0] = TypeClass.Unsigned32Bit;
            psClaAssign.SetOperand(0, 0, lhsLocal);
            psClaAssign.SetOperand(1, 0, rhsConstant);
            // As in S4, the address operand gets its own uid here; this is the only difference
            // from S8.
            psClaAssign.SetOperand(2, GetNextDebugInfoUid(Statement.UId), rhsOperand);

            // S9_19
            IDebugValue actOperandValue1 = this.DebugInfo.Read(indPtr1, TypeClass.Bit);
            IDebugValue actOperandValue2 = this.DebugInfo.Read(lhsLocal, TypeClass.Unsigned32Bit);

            psJumpLabel = this.NewPlusStatement(Statement);
            psJumpLabel.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), indPtr1);

            this.RloDebugValue = this.CalcRloByBitOperation(Statement, actOperandValue1);
            this.DisplayRlo(Statement, RLO_INFO);
            this.DisplayValue(Statement, OPERAND_INFO, actOperandValue1, TypeClass.Bit);
            this.DisplayAddress(Statement, EXTRA_INFO, actOperandValue2);

            return new PlusSequence.Sequence(this.S9);
        }

        #endregion S9

        #region S11

        /// <summary>Plus sequence for a bit operation via the DB or DI register at an indexed address. (S11_20)</summary>
        /// <remarks><para>S11_20:  Bit operation on BOOL (from DB or DI register) at address register indexed address</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S11(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psSrlAssign = null;
            // No pointer-area statement is emitted; the base comes from the DB or DI register and
            // only the indexed offset is computed into the S5 slot.
            INativeIdent lhsLocal = this.GetLocalSlot(Location.S5);
            INativeIdent lhsLocal1 = this.LOCAL_SLOT32_AR_OFFSET(Statement);
            IConstant rhsOperand = Statement.Operands[0].Operand as IConstant;
            INativeIdent rhsRegister1 = this.GetDB_DI_Reg(Statement.Range);
            INativeIndirect indPtr1 = this.INDIRECT_PTR_SLOT_OFFSET(rhsRegister1, lhsLocal);
            INativeIdent lhsLocal2 = this.LOCAL_SLOT8_AR_RANGE(Statement);
            IPlusStatement psJumpLabel = null;

            psSrlAssign = this.NewPlusStatement(Statement, PlusOperator.pidtBinaryOp_SbrBoolean);
            psSrlAssign.Types[0] = TypeClass.BitAddress;
            psSrlAssign.SetOperand(0, 0, lhsLocal);
            psSrlAssign.SetOperand(1, 0, lhsLocal1);
            psSrlAssign.SetOperand(2, 0, rhsOperand);

            // S11_20
            IDebugValue actOperandValue1 = this.DebugInfo.Read(indPtr1, TypeClass.Bit);
            IDebugValue actOperandValue2 = this.DebugInfo.Read(lhsLocal, TypeClass.Unsigned32Bit);
            IDebugValue actOperandValue3 = this.DebugInfo.Read(lhsLocal2, TypeClass.FixedPoint8);

            psJumpLabel = this.NewPlusStatement(Statement);
            psJumpLabel.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), indPtr1);

            this.RloDebugValue = this.CalcRloByBitOperation(Statement, actOperandValue1);
            this.DisplayRlo(Statement, RLO_INFO);
            this.DisplayValue(Statement, OPERAND_INFO, actOperandValue1, TypeClass.Bit);
            this.DisplayAddress(Statement, EXTRA_INFO, actOperandValue3, actOperandValue2);

            return new PlusSequence.Sequence(this.S11);
        }

        #endregion S11

        #region S16

        /// <summary>Plus sequence for a bit operation via an address register. (S16_18)</summary>
        /// <remarks><para>S16_18:  Bit operation on BOOL via address register (memory indirect pointer)</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S16(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psMyInd = null;
            INativeIdent lhsLocal = this.GetLocalPtr();
            INativeIdent rhsLocal = this.LOCAL_SLOT8_AR_RANGE(Statement);
            // The zero constant and both block registers are handed to the memory-indirect
            // statement so the pointer address can be resolved against either the DB or the DI
            // register at run time.
            IConstant rhsConstant = this.GetConstant(TypeClass.FixedPoint32, 0);
            INativeIdent rhsRegister1 = this.GetDB_REG();
            INativeIdent rhsRegister2 = this.GetDI_REG();
            IPlusStatement psSrlAssign = null;
            INativeIdent lhsLocal1 = this.GetLocalSlot(Location.S5);
            INativeIdent lhsLocal2 = this.LOCAL_SLOT32_AR_OFFSET(Statement);
            IConstant rhsOperand = Statement.Operands[0].Operand as IConstant;
            INativeIndirect indPtr1 = this.INDIRECT_PTR_SLOT_OFFSET(lhsLocal, lhsLocal1);
            IPlusStatement psJumpLabel = null;

            // The memory-indirect statement must come first because it fills lhsLocal, which
            // indPtr1 uses as its base together with the offset computed next.
            psMyInd = this.NewPlusStatement(Statement, PlusOperator.pidtMemoryIndirectGetPointerAddress);
            psMyInd.SetOperand(0, 0, lhsLocal);
            psMyInd.SetOperand(1, 0, rhsLocal);
            psMyInd.SetOperand(2, 0, rhsConstant);
            psMyInd.SetOperand(3, 0, rhsRegister1);
            psMyInd.SetOperand(4, 0, rhsRegister2);
            psSrlAssign = this.NewPlusStatement(Statement, PlusOperator.pidtBinaryOp_SbrBoolean);
            psSrlAssign.Types[0] = TypeClass.BitAddress;
            psSrlAssign.SetOperand(0, 0, lhsLocal1);
            psSrlAssign.SetOperand(1, 0, lhsLocal2);
            psSrlAssign.SetOperand(2, 0, rhsOperand);

            // S16_18
            IDebugValue actOperandValue1 = this.DebugInfo.Read(indPtr1, TypeClass.Bit);
            IDebugValue actOperandValue2 = this.DebugInfo.Read(lhsLocal1, TypeClass.Unsigned32Bit);
            // The range is read from the same address-register slot that feeds the memory-indirect
            // statement, so the displayed area matches the pointer source.
            IDebugValue actOperandValue3 = this.DebugInfo.Read(rhsLocal, TypeClass.FixedPoint8);

            psJumpLabel = this.NewPlusStatement(Statement);
            psJumpLabel.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), indPtr1);

            this.RloDebugValue = this.CalcRloByBitOperation(Statement, actOperandValue1);
            this.DisplayRlo(Statement, RLO_INFO);
            this.DisplayValue(Statement, OPERAND_INFO, actOperandValue1, TypeClass.Bit);
            this.DisplayAddress(Statement, EXTRA_INFO, actOperandValue3, actOperandValue2);

            return new PlusSequence.Sequence(this.S16);
        }

        #endregion S16

        #region S18

        /// <summary>Plus sequence for NOT. (S18_2)</summary>
        /// <remarks><para>S18_2:  NOT - Invert RLO</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S18(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psNegBool = null;

            // NOT has no operands; only the RLO changes, so no debug uid is consumed.
            psNegBool = this.NewPlusStatement(Statement, PlusOperator.pidtNegBool);

            // S18_2
            this.RloDebugValue = this.CalcNOT(this.RloDebugValue);
            this.DisplayRlo(Statement, RLO_INFO);

            return new PlusSequence.Sequence(this.S18);
        }

        #endregion S18

        #region S19

        /// <summary>Plus sequence for SET. (S19_1)</summary>
        /// <remarks><para>S19_1:  SET - Set RLO</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S19(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psSetRlo = null;

            psSetRlo = this.NewPlusStatement(Statement, PlusOperator.pidtSetRlo);

            // S19_1
            this.RloDebugValue = this.CalcSET_RLO();
            this.DisplayRlo(Statement, RLO_INFO);

            return new PlusSequence.Sequence(this.S19);
        }

        #endregion S19

        #region S20

        /// <summary>Plus sequence for CLR. (S20_1)</summary>
        /// <remarks><para>S20_1:  CLR - Clear RLO</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S20(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psClrRlo = null;

            psClrRlo = this.NewPlusStatement(Statement, PlusOperator.pidtClrRlo);

            // S20_1
            this.RloDebugValue = this.CalcCLR_RLO();
            this.DisplayRlo(Statement, RLO_INFO);

            return new PlusSequence.Sequence(this.S20);
        }

        #endregion S20

        #region S21

        /// <summary>Plus sequence for ST. (S21_2)</summary>
        /// <remarks><para>S21_2:  ST - Store BOOL (RLO) at global bit slot</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S21(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psSrlAssign = null;
            // The store targets a fixed global bit slot in VarMem with size 8, not the statement
            // operand, so the destination does not come from the statement.
            INativeIdent rhsLocal = this.GetGlobalSlot(Location.VarMem, 8);

            psSrlAssign = this.NewPlusStatement(Statement, PlusOperator.pidtBinaryOp_SetBoolean);
            psSrlAssign.SetOperand(0, 0, rhsLocal);

            // S21_2
            IDebugValue actOperandValue1 = this.DebugInfo.Read(rhsLocal, TypeClass.Bit);

            // The RLO shown after ST is computed from the stored value; ST does not change the RLO
            // itself.
            this.RloDebugValue = this.CalcST(actOperandValue1);
            this.DisplayRlo(Statement, RLO_INFO);
            this.DisplayValue(Statement, OPERAND_INFO, actOperandValue1, TypeClass.Bit);

            return new PlusSequence.Sequence(this.S21);
        }

        #endregion S21

        #region S22

        /// <summary>Plus sequence for L. (S22_14)</summary>
        /// <remarks><para>S22_14:  L - Load operand into ACCU1</para></remarks>
        /// <param name="Statement">Any statement, usually with breakpoint attribute [never null].</param>
        /// <returns>Sequence delegate [never null].</returns>
        private PlusSequence.Sequence S22(IAwlStatement Statement)
        {
            // Optionally add breakpoint and execute userhook as required.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            // Generate plus statements as necessary.
            IPlusStatement psAccuAssign = null;
            IIdent rhsOperand = Statement.Operands[0].Operand;
            INativeIdent lhsAccu = this.GetACCU(1);

            psAccuAssign = this.NewPlusStatement(Statement, PlusOperator.pidtAccuAssign);
            // The source type follows the statement width, while ACCU1 is always typed as unsigned
            // 32 bit, so narrower operands are widened on load.
            psAccuAssign.Types[0] = GetOperandTypeFromWidth(Statement.Width);
            psAccuAssign.Types[1] = TypeClass.Unsigned32Bit;
            psAccuAssign.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), rhsOperand);
            psAccuAssign.SetOperand(1, 0, lhsAccu);

            // S22_14
            IDebugValue actOperandValue1 = this.DebugInfo.Read(rhsOperand);

            // Load does not change the RLO, so the current value is shown unchanged and no Calc
            // method is called.
            this.DisplayRlo(Statement, RLO_INFO);
            // The display type is taken from the debug value so the operand is shown in its own
            // format and not as the accumulator type.
            this.DisplayValue(Statement, OPERAND_INFO, actOperandValue1, this.GetOperandTypeFromDebugValue(actOperandValue1));
            // The real statement is linked to the operand debug value with the operand kept alive,
            // so the monitored value stays tied to operand 0 of the accumulator assignment.
            this.SetRealStatement(actOperandValue1, psAccuAssign, 0, PlusSequence.RealStatementLinkMode.KeepRealStatementOperandAlive);

            return new PlusSequence.Sequence(this.S22);
        }

        #endregion S22

    }

}
