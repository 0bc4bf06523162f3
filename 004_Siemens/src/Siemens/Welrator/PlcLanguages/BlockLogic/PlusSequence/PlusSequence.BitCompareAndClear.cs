/*
 * Turns each IAwlStatement into Plus statements plus the debug display info that goes with them,
 * with one private method per statement form. Every method first checks for a breakpoint, then
 * gathers operands from local slots, registers, constants and the statement's first operand. It
 * then emits one to three Plus statements in order through NewPlusStatement, and finally feeds
 * DebugInfo reads to DisplayRlo, DisplayValue and DisplayAddress. All methods but S213 use the
 * slot at Location.Slot_0_ARL as an offset and address memory through INDIRECT_PTR_SLOT_OFFSET,
 * based on either a local pointer or the DB/DI register for Statement.Range. Each method returns a
 * delegate to itself as its Sequence.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence;
using Types = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using PlusOperators = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    //
    // pay attention to the order of operands sent to the plus interface
    //
    internal partial class PlusSequence
    {
        /// <summary>
        /// Emits a conditional equality test of DINT 0 against the memory addressed by the DB/DI
        /// register, chosen from Statement.Range, plus the ARL slot. The slot is filled by move.d
        /// first, so the compare addresses through the value just stored there.
        /// </summary>
        private Sequence S210(IAwlStatement Statement)
        {
            // Checked before any Plus statement is created, so an enabled break instruction is
            // added ahead of the statements for this AWL statement.
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement PlusStatement4 = null;
            INativeIdent NativeIdent4 = GetLocalSlot(Location.Slot_0_ARL);
            INativeIdent NativeIdent5 = LOCAL_SLOT32_AR_OFFSET(Statement);
            // The as cast yields null when the first operand is not an IConstant, and that null is
            // then handed unchanged to move.d as operand 2.
            IConstant Constant4 = Statement.Operands[0].Operand as IConstant;

            IPlusStatement PlusStatement5 = null;
            INativeIdent DB_DI_Reg = GetDB_DI_Reg(Statement.Range);
            // Built on NativeIdent4, so the compare below addresses through whatever the move.d
            // writes into the ARL slot.
            INativeIndirect Indirect0 = INDIRECT_PTR_SLOT_OFFSET(DB_DI_Reg, NativeIdent4);
            IConstant Constant5 = GetConstant(Types.TypeClass.DINT, 0);
            INativeIdent NativeIdent_0 = LOCAL_SLOT8_AR_RANGE(Statement);

            #region  move.d
            // Operand 0 is the ARL slot that Indirect0 and the debug reads also use. Operands 1
            // and 2 are the per-statement offset slot and the statement's constant, in the order
            // the class note insists on. The operation is typed UDINT.
            PlusStatement4 = NewPlusStatement(Statement, PlusOperators.m_move_double_word);
            PlusStatement4.Types[0] = Types.TypeClass.UDINT;
            PlusStatement4.SetOperand(0, 0, NativeIdent4);
            PlusStatement4.SetOperand(1, 0, NativeIdent5);
            PlusStatement4.SetOperand(2, 0, Constant4);
            #endregion

            #region ===
            PlusStatement5 = NewPlusStatement(Statement, PlusOperators.m_cmp_equal);
            // Cond is set only on the two compares in this file; the clear and move statements
            // leave it untouched.
            PlusStatement5.Cond = true;
            // Only the indirect operand requests a debug uid; the zero constant is passed 0.
            PlusStatement5.SetOperand(0, GetNextDebugInfoUid(Statement.UId), Indirect0);
            PlusStatement5.SetOperand(1, 0, Constant5);
            #endregion

            // The addressed location is read as BOOL, the ARL slot as DWORD and the range slot as
            // BYTE. DisplayAddress then takes the range value before the slot value.
            IDebugValue IndirectDebugValue0 = this.DebugInfo.Read(Indirect0, Types.TypeClass.BOOL);
            IDebugValue IDV_MCR_0 = this.DebugInfo.Read(NativeIdent4, Types.TypeClass.DWORD);
            IDebugValue NativeIdentDebugValue_0 = this.DebugInfo.Read(NativeIdent_0, Types.TypeClass.BYTE);
            // RloDebugValue is not assigned in this method, so DisplayRlo runs with whatever value
            // it already holds.
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, IndirectDebugValue0, Types.TypeClass.BOOL);
            DisplayAddress(Statement, EXTRA_INFO, NativeIdentDebugValue_0, IDV_MCR_0);

            // The method group converts to the Sequence delegate, so the caller gets this same
            // method back.
            return S210;
        }

        /// <summary>
        /// Same compare as S210, but it addresses through a local pointer instead of the DB/DI
        /// register. It is preceded by a dbg.range statement built from that pointer, the range
        /// slot, DINT 0 and both the DB and DI registers.
        /// </summary>
        private Sequence S211(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement PlusStatement6 = null;
            INativeIdent LocalPtr4 = GetLocalPtr();
            INativeIdent NativeIdentValueRange4 = LOCAL_SLOT8_AR_RANGE(Statement);
            IConstant Constant6 = GetConstant(Types.TypeClass.DINT, 0);
            INativeIdent DB_REG = GetDB_REG();
            INativeIdent DI_REG = GetDI_REG();
            IPlusStatement PlusStatement7 = null;
            INativeIdent NativeIdent6 = GetLocalSlot(Location.Slot_0_ARL);
            INativeIdent NativeIdent7 = LOCAL_SLOT32_AR_OFFSET(Statement);
            IConstant Constant7 = Statement.Operands[0].Operand as IConstant;
            IPlusStatement PlusStatement8 = null;
            // Pairs the local pointer with the ARL slot; the move.d below must run before the
            // compare that reads through this indirect.
            INativeIndirect NativeIndirect4 = INDIRECT_PTR_SLOT_OFFSET(LocalPtr4, NativeIdent6);

            #region dbg.rang
            PlusStatement6 = NewPlusStatement(Statement, PlusOperators.m_dbg_range);
            PlusStatement6.SetOperand(0, 0, LocalPtr4);
            PlusStatement6.SetOperand(1, 0, NativeIdentValueRange4);
            // Constant6 is reused later as the zero on the right-hand side of the compare.
            PlusStatement6.SetOperand(2, 0, Constant6);
            PlusStatement6.SetOperand(3, 0, DB_REG);
            PlusStatement6.SetOperand(4, 0, DI_REG);
            #endregion

            #region move.d
            // Same move.d as in S210: ARL slot, offset slot, then the statement's constant, typed
            // UDINT.
            PlusStatement7 = NewPlusStatement(Statement, PlusOperators.m_move_double_word);
            PlusStatement7.Types[0] = Types.TypeClass.UDINT;
            PlusStatement7.SetOperand(0, 0, NativeIdent6);
            PlusStatement7.SetOperand(1, 0, NativeIdent7);
            PlusStatement7.SetOperand(2, 0, Constant7);
            #endregion

            #region ===
            PlusStatement8 = NewPlusStatement(Statement, PlusOperators.m_cmp_equal);
            PlusStatement8.Cond = true;
            // As in S210, only the indirect operand carries a debug uid.
            PlusStatement8.SetOperand(0, GetNextDebugInfoUid(Statement.UId), NativeIndirect4);
            PlusStatement8.SetOperand(1, 0, Constant6);
            #endregion

            // Display pattern matches S210, with the range slot shown together with the ARL slot
            // as the address.
            IDebugValue IndirectDebugValue1 = this.DebugInfo.Read(NativeIndirect4, Types.TypeClass.BOOL);
            IDebugValue IDV_MCR_1 = this.DebugInfo.Read(NativeIdent6, Types.TypeClass.DWORD);
            IDebugValue NativeIdentDebugValue_1 = this.DebugInfo.Read(NativeIdentValueRange4, Types.TypeClass.BYTE);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, IndirectDebugValue1, Types.TypeClass.BOOL);
            DisplayAddress(Statement, EXTRA_INFO, NativeIdentDebugValue_1, IDV_MCR_1);

            return S211;
        }

        /// <summary>
        /// Emits a single clr.ds directly on the statement's first operand, with no pointer, slot
        /// or offset calculation.
        /// </summary>
        private Sequence S213(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement PlusStatement11 = null;
            IIdent Ident0 = Statement.Operands[0].Operand;

            #region clr.ds
            PlusStatement11 = NewPlusStatement(Statement, PlusOperators.m_clr_ds);
            // Requests a debug uid for the cleared operand, as every clr.ds in this file does.
            PlusStatement11.SetOperand(0, GetNextDebugInfoUid(Statement.UId), Ident0);
            #endregion

            IDebugValue IDV_MCR_C = this.DebugInfo.Read(Ident0, Types.TypeClass.BOOL);

            // RloDebugValue is derived from the operand's BOOL debug value by CalcST and is set
            // before DisplayRlo runs.
            RloDebugValue = CalcST(IDV_MCR_C);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, IDV_MCR_C, Types.TypeClass.BOOL);
            // Links the debug value to operand 0 of the clr.ds with KeepRealStatementOperandAlive;
            // no other method here makes this link.
            SetRealStatement(IDV_MCR_C, PlusStatement11, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);

            return S213;
        }

        /// <summary>
        /// Clears memory reached through a local pointer plus a masked offset. First lar loads the
        /// pointer from the area of operand 0. Then b.and stores operand AND 0x00FFFFFF in the ARL
        /// slot, for example 0x84000010 AND 0x00FFFFFF gives 0x00000010. Finally clr.ds clears
        /// through pointer plus slot.
        /// </summary>
        private Sequence S214(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement PlusStatement39 = null;
            INativeIdent LocalPtr6 = GetLocalPtr();
            // SIMATIC_AREA with index 0 is the lar source. It receives a debug uid, while the
            // local pointer destination is passed 0.
            IIdent ConstantAddress = SIMATIC_AREA(Statement, 0);
            IPlusStatement PlusStatement40 = null;
            INativeIdent NativeIdentBoolean0 = GetLocalSlot(Location.Slot_0_ARL);
            IConstant Constant17 = GetConstant(Types.TypeClass.DINT, 0x00FFFFFF);
            IIdent Ident3 = Statement.Operands[0].Operand;
            IPlusStatement PlusStatement41 = null;
            // Combines the pointer and the slot before either is written. The lar and b.and must
            // still be emitted ahead of the clr.ds that uses this indirect.
            INativeIndirect NativeIndirect6 = INDIRECT_PTR_SLOT_OFFSET(LocalPtr6, NativeIdentBoolean0);

            #region lar
            PlusStatement39 = NewPlusStatement(Statement, PlusOperators.m_lar);
            PlusStatement39.SetOperand(0, 0, LocalPtr6);
            PlusStatement39.SetOperand(1, GetNextDebugInfoUid(Statement.UId), ConstantAddress);
            #endregion

            #region b.and
            // Operand order matters: 0 is the ARL slot, 1 is the mask and 2 is the statement
            // operand, with the operation typed DWORD.
            PlusStatement40 = NewPlusStatement(Statement, PlusOperators.m_b_and_internal);
            PlusStatement40.Types[0] = Types.TypeClass.DWORD;
            PlusStatement40.SetOperand(0, 0, NativeIdentBoolean0);
            PlusStatement40.SetOperand(1, 0, Constant17);
            // In this variant the statement operand gets uid 0; S215 differs only in giving it a
            // uid.
            PlusStatement40.SetOperand(2, 0, Ident3);
            #endregion

            #region clr.ds
            PlusStatement41 = NewPlusStatement(Statement, PlusOperators.m_clr_ds);
            // Comes after b.and, so the slot already holds the masked offset when clr.ds addresses
            // through it.
            PlusStatement41.SetOperand(0, GetNextDebugInfoUid(Statement.UId), NativeIndirect6);
            #endregion

            IDebugValue IndirectDebugValue18 = this.DebugInfo.Read(NativeIndirect6, Types.TypeClass.BOOL);
            IDebugValue IDV_MCR_14 = this.DebugInfo.Read(NativeIdentBoolean0, Types.TypeClass.DWORD);

            // The cleared location feeds both the RLO calculation and the operand display. The
            // address display shows only the DWORD slot and no range byte.
            RloDebugValue = CalcST(IndirectDebugValue18);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, IndirectDebugValue18, Types.TypeClass.BOOL);
            DisplayAddress(Statement, EXTRA_INFO, IDV_MCR_14);

            return S214;
        }

        /// <summary>
        /// Identical to S214 except that the b.and's statement operand also requests a debug uid,
        /// so three uids are drawn per statement instead of two.
        /// </summary>
        private Sequence S215(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement PlusStatement42 = null;
            INativeIdent LocalPtr7 = GetLocalPtr();
            IIdent ConstantAddress = SIMATIC_AREA(Statement, 0);
            IPlusStatement PlusStatement43 = null;
            INativeIdent NativeIdentBoolean1 = GetLocalSlot(Location.Slot_0_ARL);
            IConstant Constant18 = GetConstant(Types.TypeClass.DINT, 0x00FFFFFF);
            IIdent Ident4 = Statement.Operands[0].Operand;
            IPlusStatement PlusStatement44 = null;
            INativeIndirect NativeIndirect7 = INDIRECT_PTR_SLOT_OFFSET(LocalPtr7, NativeIdentBoolean1);

            #region lar
            PlusStatement42 = NewPlusStatement(Statement, PlusOperators.m_lar);
            PlusStatement42.SetOperand(0, 0, LocalPtr7);
            PlusStatement42.SetOperand(1, GetNextDebugInfoUid(Statement.UId), ConstantAddress);
            #endregion

            #region b.and
            PlusStatement43 = NewPlusStatement(Statement, PlusOperators.m_b_and_internal);
            PlusStatement43.Types[0] = Types.TypeClass.DWORD;
            PlusStatement43.SetOperand(0, 0, NativeIdentBoolean1);
            PlusStatement43.SetOperand(1, 0, Constant18);
            // This uid request is the only difference from S214.
            PlusStatement43.SetOperand(2, GetNextDebugInfoUid(Statement.UId), Ident4);
            #endregion

            #region clr.ds
            PlusStatement44 = NewPlusStatement(Statement, PlusOperators.m_clr_ds);
            PlusStatement44.SetOperand(0, GetNextDebugInfoUid(Statement.UId), NativeIndirect7);
            #endregion

            IDebugValue IndirectDebugValue19 = this.DebugInfo.Read(NativeIndirect7, Types.TypeClass.BOOL);
            IDebugValue IDV_MCR_15 = this.DebugInfo.Read(NativeIdentBoolean1, Types.TypeClass.DWORD);

            RloDebugValue = CalcST(IndirectDebugValue19);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, IndirectDebugValue19, Types.TypeClass.BOOL);
            DisplayAddress(Statement, EXTRA_INFO, IDV_MCR_15);
            return S215;
        }

        /// <summary>
        /// Like S214 except that the ARL slot is filled by move.d from the offset slot and the
        /// statement's constant instead of by masking. The range slot is also read for the address
        /// display.
        /// </summary>
        private Sequence S217(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement PlusStatement45 = null;
            INativeIdent LocalPtr8 = GetLocalPtr();
            IIdent ConstantAddress = SIMATIC_AREA(Statement, 0);
            IPlusStatement PlusStatement46 = null;
            INativeIdent NativeIdentBoolean2 = GetLocalSlot(Location.Slot_0_ARL);
            INativeIdent NativeIdentValueOffset12 = LOCAL_SLOT32_AR_OFFSET(Statement);
            // Null when operand 0 is not an IConstant; it is passed as is to move.d.
            IConstant Constant19 = Statement.Operands[0].Operand as IConstant;
            IPlusStatement PlusStatement47 = null;
            INativeIndirect NativeIndirect8 = INDIRECT_PTR_SLOT_OFFSET(LocalPtr8, NativeIdentBoolean2);
            INativeIdent NativeIdentValueRange7 = LOCAL_SLOT8_AR_RANGE(Statement);

            #region lar
            PlusStatement45 = NewPlusStatement(Statement, PlusOperators.m_lar);
            PlusStatement45.SetOperand(0, 0, LocalPtr8);
            PlusStatement45.SetOperand(1, GetNextDebugInfoUid(Statement.UId), ConstantAddress);
            #endregion

            #region move.d
            // Must precede clr.ds because NativeIndirect8 reads the slot written here; operand
            // order follows S210's move.d.
            PlusStatement46 = NewPlusStatement(Statement, PlusOperators.m_move_double_word);
            PlusStatement46.Types[0] = Types.TypeClass.UDINT;
            PlusStatement46.SetOperand(0, 0, NativeIdentBoolean2);
            PlusStatement46.SetOperand(1, 0, NativeIdentValueOffset12);
            PlusStatement46.SetOperand(2, 0, Constant19);
            #endregion

            #region clr.ds
            // Clears through the local pointer loaded by lar plus the offset just moved into the
            // ARL slot.
            PlusStatement47 = NewPlusStatement(Statement, PlusOperators.m_clr_ds);
            PlusStatement47.SetOperand(0, GetNextDebugInfoUid(Statement.UId), NativeIndirect8);
            #endregion

            IDebugValue IndirectDebugValue20 = this.DebugInfo.Read(NativeIndirect8, Types.TypeClass.BOOL);
            IDebugValue IDV_MCR_16 = this.DebugInfo.Read(NativeIdentBoolean2, Types.TypeClass.DWORD);
            // The BYTE range value goes to DisplayAddress before the DWORD slot, as in S210 and
            // S211.
            IDebugValue NativeIdentDebugValue_3 = this.DebugInfo.Read(NativeIdentValueRange7, Types.TypeClass.BYTE);

            RloDebugValue = CalcST(IndirectDebugValue20);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, IndirectDebugValue20, Types.TypeClass.BOOL);
            DisplayAddress(Statement, EXTRA_INFO, NativeIdentDebugValue_3, IDV_MCR_16);
            return S217;
        }

        /// <summary>
        /// Like S214 without lar: the masked offset is applied to the DB/DI register chosen by
        /// Statement.Range instead of a local pointer.
        /// </summary>
        private Sequence S219(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement PlusStatement48 = null;
            INativeIdent NativeIdentBoolean3 = GetLocalSlot(Location.Slot_0_ARL);
            IConstant Constant20 = GetConstant(Types.TypeClass.DINT, 0x00FFFFFF);
            IIdent Ident5 = Statement.Operands[0].Operand;
            IPlusStatement PlusStatement49 = null;
            INativeIdent DB_DI_Reg2 = GetDB_DI_Reg(Statement.Range);
            INativeIndirect NativeIndirect9 = INDIRECT_PTR_SLOT_OFFSET(DB_DI_Reg2, NativeIdentBoolean3);

            #region b.and
            // Same mask step as S214, with the statement operand passed uid 0.
            PlusStatement48 = NewPlusStatement(Statement, PlusOperators.m_b_and_internal);
            PlusStatement48.Types[0] = Types.TypeClass.DWORD;
            PlusStatement48.SetOperand(0, 0, NativeIdentBoolean3);
            PlusStatement48.SetOperand(1, 0, Constant20);
            PlusStatement48.SetOperand(2, 0, Ident5);
            #endregion

            #region clr.ds
            // Only this clr.ds operand requests a debug uid in this method.
            PlusStatement49 = NewPlusStatement(Statement, PlusOperators.m_clr_ds);
            PlusStatement49.SetOperand(0, GetNextDebugInfoUid(Statement.UId), NativeIndirect9);
            #endregion

            IDebugValue IndirectDebugValue21 = this.DebugInfo.Read(NativeIndirect9, Types.TypeClass.BOOL);
            IDebugValue IDV_MCR_17 = this.DebugInfo.Read(NativeIdentBoolean3, Types.TypeClass.DWORD);

            // As in the other clear methods, the RLO shown is computed by CalcST from the cleared
            // location's BOOL value.
            RloDebugValue = CalcST(IndirectDebugValue21);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, IndirectDebugValue21, Types.TypeClass.BOOL);
            DisplayAddress(Statement, EXTRA_INFO, IDV_MCR_17);
            return S219;
        }

        /// <summary>
        /// Same as S219 except that the b.and's statement operand requests its own debug uid,
        /// matching how S215 relates to S214.
        /// </summary>
        private Sequence S220(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement PlusStatement50 = null;
            INativeIdent NativeIdentBoolean4 = GetLocalSlot(Location.Slot_0_ARL);
            IConstant Constant21 = GetConstant(Types.TypeClass.DINT, 0x00FFFFFF);
            IIdent Ident6 = Statement.Operands[0].Operand;
            IPlusStatement PlusStatement51 = null;
            INativeIdent DB_DI_Reg3 = GetDB_DI_Reg(Statement.Range);
            INativeIndirect NativeIndirect10 = INDIRECT_PTR_SLOT_OFFSET(DB_DI_Reg3, NativeIdentBoolean4);

            #region b.and
            PlusStatement50 = NewPlusStatement(Statement, PlusOperators.m_b_and_internal);
            PlusStatement50.Types[0] = Types.TypeClass.DWORD;
            PlusStatement50.SetOperand(0, 0, NativeIdentBoolean4);
            PlusStatement50.SetOperand(1, 0, Constant21);
            // The uid requested here is the only difference from S219.
            PlusStatement50.SetOperand(2, GetNextDebugInfoUid(Statement.UId), Ident6);
            #endregion

            #region clr.ds
            PlusStatement51 = NewPlusStatement(Statement, PlusOperators.m_clr_ds);
            PlusStatement51.SetOperand(0, GetNextDebugInfoUid(Statement.UId), NativeIndirect10);
            #endregion

            IDebugValue IndirectDebugValue22 = this.DebugInfo.Read(NativeIndirect10, Types.TypeClass.BOOL);
            IDebugValue IDV_MCR_18 = this.DebugInfo.Read(NativeIdentBoolean4, Types.TypeClass.DWORD);

            // Display steps match S219: RLO and operand from the cleared location, and the address
            // from the ARL slot alone.
            RloDebugValue = CalcST(IndirectDebugValue22);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, IndirectDebugValue22, Types.TypeClass.BOOL);
            DisplayAddress(Statement, EXTRA_INFO, IDV_MCR_18);
            return S220;
        }
    }
}
