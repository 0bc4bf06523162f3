/*
 * Translates single statements into short runs of Plus statements that store a constant into one
 * BOOL location: S198 and S199 store 1, and the other six handlers store 0. Every handler first
 * adds a break instruction when the statement has a breakpoint. All but S201 then fill the local
 * slot for Location.S606 with an offset, build an indirect address from a base (the DB/DI register
 * for Statement.Range, or the local pointer) plus that slot, and emit a MOVE with Cond set to true
 * that writes the constant there. S201 moves 0 straight into the statement's operand. Each handler
 * then reads debug values for the target bit and, where used, the offset and range, feeds them to
 * DisplayRlo, DisplayValue and DisplayAddress, and returns a Sequence delegate bound to itself.
 */
using System;

using Siemens.Automation.DomainServices.Diagnostics.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces.TypeConverter;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusToolsG.Verifier;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        /// <summary>
        /// Combines the AR offset slot and the statement's constant operand with INT_DINT into the
        /// Location.S606 slot. It then writes 1 to the bit at the DB/DI register for
        /// Statement.Range plus that offset.
        /// </summary>
        private Sequence S198(IAwlStatement Statement)
        {
            // The break instruction is added before any Plus statement of this handler is created.
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            #region operators
            IPlusStatement op1 = null;
            #endregion

            #region operands

            // This slot is both operand 0 of the INT_DINT below and the offset half of the
            // indirect address, so both uses must name the same slot.
            INativeIdent OPERAND_S198_201_WORK1_LOC3_205 = this.GetLocalSlot(Location.S606);
            INativeIdent WORK2_LOC11_213 = this.LOCAL_SLOT32_AR_OFFSET(Statement);
            // The as-cast yields null when operand 0 is not an IConstant, and that null then
            // becomes the third INT_DINT operand.
            IConstant MinusOne = Statement.Operands[0].Operand as IConstant;
            #endregion

            #region transitions
            IPlusStatement v197 = null;
            INativeIdent OPERAND_S198_DB_DI_REG = this.GetDB_DI_Reg(Statement.Range);
            // Pairs the DB/DI register chosen by Statement.Range as base with the offset slot that
            // op1 fills.
            INativeIndirect OPERAND_S198_INDIRECT_PTR_OFS_LOC3_205 = INDIRECT_PTR_SLOT_OFFSET(OPERAND_S198_DB_DI_REG, OPERAND_S198_201_WORK1_LOC3_205);
            IConstant CONST_S198_1 = GetConstant(TypeClass.UDINT_None, 1);
            INativeIdent OPERAND_S198_RANGE = this.LOCAL_SLOT8_AR_RANGE(Statement);
            #endregion

            #region comment
            // Result type DINT_UD; operand 0 is the slot later used as offset, operands 1 and 2
            // are the AR offset slot and the statement constant.
            op1 = NewPlusStatement(Statement, PlusOperator.INT_DINT);
            op1.Types[0] = TypeClass.DINT_UD;
            op1.SetOperand(0, 0, OPERAND_S198_201_WORK1_LOC3_205);
            op1.SetOperand(1, 0, WORK2_LOC11_213);
            op1.SetOperand(2, 0, MinusOne);
            #endregion

            #region transition
            v197 = NewPlusStatement(Statement, PlusOperator.MOVE);
            v197.Cond = true;
            // Only the MOVE target receives a debug-info UID here; every other operand in this
            // handler passes 0.
            v197.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), OPERAND_S198_INDIRECT_PTR_OFS_LOC3_205);
            v197.SetOperand(1, 0, CONST_S198_1);
            #endregion

            // The target is read as BOOL, the offset slot as DWORD and the AR range slot as BYTE,
            // matching the three display calls below.
            IDebugValue valueDebug = this.DebugInfo.Read(OPERAND_S198_INDIRECT_PTR_OFS_LOC3_205, TypeClass.BOOL_None);
            IDebugValue offsetDebug = this.DebugInfo.Read(OPERAND_S198_201_WORK1_LOC3_205, TypeClass.DWORD_None);
            IDebugValue rangeDebug = this.DebugInfo.Read(OPERAND_S198_RANGE, TypeClass.BYTE_None);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, valueDebug, TypeClass.BOOL_None);
            DisplayAddress(Statement, EXTRA_INFO, rangeDebug, offsetDebug);
            // The returned delegate is bound to this same handler.
            return new Sequence(S198);
        }

        /// <summary>
        /// Emits a five-operand COMPARE_DWORD whose operand 0 is the local pointer, then the same
        /// offset calculation as S198. It then writes 1 through the local pointer plus offset
        /// rather than through a DB/DI register.
        /// </summary>
        private Sequence S199(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            #region operators
            IPlusStatement op1 = null;
            IPlusStatement op2 = null;
            #endregion

            #region operands
            // The local pointer is operand 0 of the COMPARE_DWORD and later the base of the
            // indirect address, tying the two statements together.
            INativeIdent OPERAND_S198_201_WORK1_LOC3_199 = this.GetLocalPtr();
            INativeIdent WORK2_LOC11_200 = this.LOCAL_SLOT8_AR_RANGE(Statement);
            // Constant 0 is the third COMPARE_DWORD operand, after the local pointer and the AR
            // range slot; the DB and DI registers follow as operands 3 and 4.
            IConstant CONST_S199_0 = GetConstant(TypeClass.UDINT_None, 0);
            INativeIdent OPERAND_S199_3_200_LOC3_199 = this.GetDB_REG();
            INativeIdent OPERAND_S199_6_200_LOC3_199 = this.GetDI_REG();

            // Same Location.S606 slot as in S198, filled by op2 and read back as the offset of the
            // indirect address.
            INativeIdent OPERAND_S198_201_WORK1_LOC3_205 = GetLocalSlot(Location.S606);
            INativeIdent OPERAND_A_LOC11_20 = LOCAL_SLOT32_AR_OFFSET(Statement);

            // A non-IConstant operand makes this null through the as-cast.
            IConstant OPERAND_ST_4 = Statement.Operands[0].Operand as IConstant;
            #endregion

            #region transitions
            IPlusStatement v206 = null;
            INativeIndirect OPERAND_S199_INDIRECT_PTR_LOC3_199_OFS_LOC3_205 = INDIRECT_PTR_SLOT_OFFSET(OPERAND_S198_201_WORK1_LOC3_199, OPERAND_S198_201_WORK1_LOC3_205);
            IConstant CONST_S199_1 = GetConstant(TypeClass.UDINT_None, 1);
            #endregion

            #region comment
            op1 = NewPlusStatement(Statement, PlusOperator.COMPARE_DWORD);

            op1.SetOperand(0, 0, OPERAND_S198_201_WORK1_LOC3_199);
            op1.SetOperand(1, 0, WORK2_LOC11_200);
            op1.SetOperand(2, 0, CONST_S199_0);
            op1.SetOperand(3, 0, OPERAND_S199_3_200_LOC3_199);
            op1.SetOperand(4, 0, OPERAND_S199_6_200_LOC3_199);

            // Emitted after the COMPARE_DWORD, so the offset slot is written after the local
            // pointer is set up.
            op2 = NewPlusStatement(Statement, PlusOperator.INT_DINT);
            op2.Types[0] = TypeClass.DINT_UD;

            op2.SetOperand(0, 0, OPERAND_S198_201_WORK1_LOC3_205);
            op2.SetOperand(1, 0, OPERAND_A_LOC11_20);
            op2.SetOperand(2, 0, OPERAND_ST_4);
            #endregion

            #region transition      

            v206 = NewPlusStatement(Statement, PlusOperator.MOVE);
            v206.Cond = true;
            v206.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), OPERAND_S199_INDIRECT_PTR_LOC3_199_OFS_LOC3_205);
            v206.SetOperand(1, 0, CONST_S199_1);

            #endregion

            IDebugValue valueDebug = this.DebugInfo.Read(OPERAND_S199_INDIRECT_PTR_LOC3_199_OFS_LOC3_205, TypeClass.BOOL_None);
            IDebugValue offsetDebug = this.DebugInfo.Read(OPERAND_S198_201_WORK1_LOC3_205, TypeClass.DWORD_None);
            // The range shown to the user comes from the same AR range slot that op1 compares.
            IDebugValue rangeDebug = this.DebugInfo.Read(WORK2_LOC11_200, TypeClass.BYTE_None);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, valueDebug, TypeClass.BOOL_None);
            DisplayAddress(Statement, EXTRA_INFO, rangeDebug, offsetDebug);
            return new Sequence(S199);
        }

        /// <summary>
        /// Moves 0 directly into operand 0 of the statement with no offset or base calculation, so
        /// it shows no address.
        /// </summary>
        private Sequence S201(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement op1 = null;

            // Taken as a plain IIdent without a cast, so any operand kind becomes the MOVE target.
            IIdent OPERAND_A_LOC11_20 = Statement.Operands[0].Operand;
            IConstant CONST_S201_0 = GetConstant(TypeClass.UDINT_None, 0);

            op1 = NewPlusStatement(Statement, PlusOperator.MOVE);
            op1.Cond = true;
            op1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), OPERAND_A_LOC11_20);
            op1.SetOperand(1, 0, CONST_S201_0);

            IDebugValue valueDebug = this.DebugInfo.Read(OPERAND_A_LOC11_20, TypeClass.BOOL_None);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, valueDebug, TypeClass.BOOL_None);
            // Links the debug value to operand 0 of the MOVE in KeepRealStatementOperandAlive
            // mode. No other handler here makes this call.
            SetRealStatement(valueDebug, op1, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
            return new Sequence(S201);
        }


        /// <summary>
        /// Stores the address of SIMATIC_AREA(Statement, 0) in the local pointer with ADDRESSOF. It
        /// derives the offset with INT_DWORD from the constant 16777215 and the statement operand,
        /// then writes 0 through pointer plus offset.
        /// </summary>
        private Sequence S202(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement op1 = null;

            INativeIdent OPERAND_S202_205_WORK1_LOC3_203 = this.GetLocalPtr();
            // Operand 0 of ADDRESSOF is the local pointer and operand 1 is this area, which
            // carries a debug-info UID.
            IIdent WORK2_LOC11_204 = this.SIMATIC_AREA(Statement, 0);

            IPlusStatement op2 = null;

            INativeIdent OPERAND_S202_205_WORK1_LOC3_202 = GetLocalSlot(Location.S606);
            IConstant WORK2_LOC11_12 = GetConstant(TypeClass.UDINT_None, 16777215);
            IIdent OPERAND_A_LOC11_13 = Statement.Operands[0].Operand;

            INativeIndirect OPERAND_S202_205_INDIRECT_LOC6_14_PTR_LOC3_201_OFS_LOC3_202 = INDIRECT_PTR_SLOT_OFFSET(OPERAND_S202_205_WORK1_LOC3_203, OPERAND_S202_205_WORK1_LOC3_202);
            IConstant CONST_S202_2 = GetConstant(TypeClass.UDINT_None, 0);

            op1 = NewPlusStatement(Statement, PlusOperator.ADDRESSOF);

            op1.SetOperand(0, 0, OPERAND_S202_205_WORK1_LOC3_203);
            op1.SetOperand(1, GetNextDebugInfoUid(Statement.UId), WORK2_LOC11_204);

            op2 = NewPlusStatement(Statement, PlusOperator.INT_DWORD);
            // Result type DWORD_None, unlike the DINT_UD of the INT_DINT handlers.
            op2.Types[0] = TypeClass.DWORD_None;

            op2.SetOperand(0, 0, OPERAND_S202_205_WORK1_LOC3_202);
            op2.SetOperand(1, 0, WORK2_LOC11_12);
            // The source operand gets UID 0 here; S203 differs from this handler only in giving it
            // a UID.
            op2.SetOperand(2, 0, OPERAND_A_LOC11_13);

            // op1 is reused for the MOVE, and nothing later in this method refers to the ADDRESSOF
            // statement again.
            op1 = NewPlusStatement(Statement, PlusOperator.MOVE);
            op1.Cond = true;
            op1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), OPERAND_S202_205_INDIRECT_LOC6_14_PTR_LOC3_201_OFS_LOC3_202);
            op1.SetOperand(1, 0, CONST_S202_2);

            IDebugValue valueDebug = this.DebugInfo.Read(OPERAND_S202_205_INDIRECT_LOC6_14_PTR_LOC3_201_OFS_LOC3_202, TypeClass.BOOL_None);
            IDebugValue offsetDebug = this.DebugInfo.Read(OPERAND_S202_205_WORK1_LOC3_202, TypeClass.DWORD_None);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, valueDebug, TypeClass.BOOL_None);
            // Only the offset is passed to DisplayAddress; no range is read in this handler.
            DisplayAddress(Statement, EXTRA_INFO, offsetDebug);
            return new Sequence(S202);
        }

        /// <summary>
        /// Same sequence as S202, except that the INT_DWORD source operand also gets a debug-info
        /// UID. That makes three GetNextDebugInfoUid calls instead of two.
        /// </summary>
        private Sequence S203(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement op1 = null;

            INativeIdent OPERAND_S202_205_WORK1_LOC3_203 = this.GetLocalPtr();
            IIdent WORK2_LOC11_204 = this.SIMATIC_AREA(Statement, 0);

            IPlusStatement op2 = null;

            INativeIdent OPERAND_S202_205_WORK1_LOC3_202 = GetLocalSlot(Location.S606);
            IConstant WORK2_LOC11_12 = GetConstant(TypeClass.UDINT_None, 16777215);
            IIdent OPERAND_A_LOC11_13 = Statement.Operands[0].Operand;

            INativeIndirect OPERAND_S202_205_INDIRECT_LOC6_14_PTR_LOC3_201_OFS_LOC3_202 = INDIRECT_PTR_SLOT_OFFSET(OPERAND_S202_205_WORK1_LOC3_203, OPERAND_S202_205_WORK1_LOC3_202);
            IConstant CONST_S202_2 = GetConstant(TypeClass.UDINT_None, 0);

            op1 = NewPlusStatement(Statement, PlusOperator.ADDRESSOF);

            op1.SetOperand(0, 0, OPERAND_S202_205_WORK1_LOC3_203);
            op1.SetOperand(1, GetNextDebugInfoUid(Statement.UId), WORK2_LOC11_204);

            op2 = NewPlusStatement(Statement, PlusOperator.INT_DWORD);
            op2.Types[0] = TypeClass.DWORD_None;

            op2.SetOperand(0, 0, OPERAND_S202_205_WORK1_LOC3_202);
            op2.SetOperand(1, 0, WORK2_LOC11_12);
            // This extra UID request is the only line that differs from S202.
            op2.SetOperand(2, GetNextDebugInfoUid(Statement.UId), OPERAND_A_LOC11_13);

            op1 = NewPlusStatement(Statement, PlusOperator.MOVE);
            op1.Cond = true;
            // The MOVE target requests its UID after the ADDRESSOF area and the INT_DWORD source,
            // in emission order.
            op1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), OPERAND_S202_205_INDIRECT_LOC6_14_PTR_LOC3_201_OFS_LOC3_202);
            op1.SetOperand(1, 0, CONST_S202_2);

            IDebugValue valueDebug = this.DebugInfo.Read(OPERAND_S202_205_INDIRECT_LOC6_14_PTR_LOC3_201_OFS_LOC3_202, TypeClass.BOOL_None);
            IDebugValue offsetDebug = this.DebugInfo.Read(OPERAND_S202_205_WORK1_LOC3_202, TypeClass.DWORD_None);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, valueDebug, TypeClass.BOOL_None);
            DisplayAddress(Statement, EXTRA_INFO, offsetDebug);
            return new Sequence(S203);
        }

        /// <summary>
        /// Uses ADDRESSOF into the local pointer as in S202, but computes the offset with INT_DINT
        /// from the AR offset slot and the statement constant as in S198. It writes 0 and also
        /// displays the AR range.
        /// </summary>
        private Sequence S205(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            IPlusStatement op1 = null;

            INativeIdent OPERAND_S202_205_WORK1_LOC3_203 = this.GetLocalPtr();
            IIdent WORK2_LOC11_204 = this.SIMATIC_AREA(Statement, 0);

            IPlusStatement op2 = null;

            INativeIdent OPERAND_S202_205_WORK1_LOC3_202 = GetLocalSlot(Location.S606);
            INativeIdent WORK2_LOC11_29 = this.LOCAL_SLOT32_AR_OFFSET(Statement);
            // The as-cast yields null when operand 0 is not an IConstant.
            IConstant OPERAND_A_LOC11_38 = Statement.Operands[0].Operand as IConstant;

            INativeIndirect OPERAND_S202_205_INDIRECT_LOC6_14_PTR_LOC3_201_OFS_LOC3_202 = INDIRECT_PTR_SLOT_OFFSET(OPERAND_S202_205_WORK1_LOC3_203, OPERAND_S202_205_WORK1_LOC3_202);
            // This handler stores 0, unlike S198, which shares the INT_DINT offset calculation but
            // stores 1.
            IConstant CONST_S205_6 = GetConstant(TypeClass.UDINT_None, 0);
            // The AR range slot is only read for display here and takes no part in the emitted
            // statements.
            INativeIdent OPERAND_S205_6_213_LOC3_205 = this.LOCAL_SLOT8_AR_RANGE(Statement);

            op1 = NewPlusStatement(Statement, PlusOperator.ADDRESSOF);

            op1.SetOperand(0, 0, OPERAND_S202_205_WORK1_LOC3_203);
            op1.SetOperand(1, GetNextDebugInfoUid(Statement.UId), WORK2_LOC11_204);

            op2 = NewPlusStatement(Statement, PlusOperator.INT_DINT);
            op2.Types[0] = TypeClass.DINT_UD;

            op2.SetOperand(0, 0, OPERAND_S202_205_WORK1_LOC3_202);
            op2.SetOperand(1, 0, WORK2_LOC11_29);
            op2.SetOperand(2, 0, OPERAND_A_LOC11_38);

            op1 = NewPlusStatement(Statement, PlusOperator.MOVE);
            op1.Cond = true;
            op1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), OPERAND_S202_205_INDIRECT_LOC6_14_PTR_LOC3_201_OFS_LOC3_202);
            op1.SetOperand(1, 0, CONST_S205_6);

            IDebugValue valueDebug = this.DebugInfo.Read(OPERAND_S202_205_INDIRECT_LOC6_14_PTR_LOC3_201_OFS_LOC3_202, TypeClass.BOOL_None);
            IDebugValue offsetDebug = this.DebugInfo.Read(OPERAND_S202_205_WORK1_LOC3_202, TypeClass.DWORD_None);
            IDebugValue rangeDebug = this.DebugInfo.Read(OPERAND_S205_6_213_LOC3_205, TypeClass.BYTE_None);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, valueDebug, TypeClass.BOOL_None);
            DisplayAddress(Statement, EXTRA_INFO, rangeDebug, offsetDebug);
            return new Sequence(S205);
        }

        /// <summary>
        /// Computes the offset with INT_DWORD from 16777215 and the statement operand as in S202.
        /// It uses the DB/DI register for Statement.Range as base, as in S198, and writes 0.
        /// </summary>
        private Sequence S207(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement op1 = null;

            INativeIdent OPERAND_S198_201_WORK1_LOC3_205 = this.GetLocalSlot(Location.S606);
            // Despite its name, this constant is 16777215, not 0.
            IConstant CONST_S199_0 = GetConstant(TypeClass.UDINT_None, 16777215);
            IIdent WORK2_LOC11_204 = Statement.Operands[0].Operand;

            // The base is chosen from Statement.Range, so the same operand writes through a
            // different register when the range differs.
            INativeIdent OPERAND_S199_3_200_LOC3_199 = this.GetDB_DI_Reg(Statement.Range);
            INativeIndirect OPERAND_S198_201_INDIRECT_PTR_LOC3_201_OFS_LOC3_205 = INDIRECT_PTR_SLOT_OFFSET(OPERAND_S199_3_200_LOC3_199, OPERAND_S198_201_WORK1_LOC3_205);
            IConstant CONST_S207_10 = GetConstant(TypeClass.UDINT_None, 0);

            op1 = NewPlusStatement(Statement, PlusOperator.INT_DWORD);
            op1.Types[0] = TypeClass.DWORD_None;

            op1.SetOperand(0, 0, OPERAND_S198_201_WORK1_LOC3_205);
            op1.SetOperand(1, 0, CONST_S199_0);
            op1.SetOperand(2, 0, WORK2_LOC11_204);

            // op1 now holds the MOVE; the INT_DWORD statement is not used again in this method.
            op1 = NewPlusStatement(Statement, PlusOperator.MOVE);
            op1.Cond = true;
            op1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), OPERAND_S198_201_INDIRECT_PTR_LOC3_201_OFS_LOC3_205);
            op1.SetOperand(1, 0, CONST_S207_10);

            IDebugValue valueDebug = this.DebugInfo.Read(OPERAND_S198_201_INDIRECT_PTR_LOC3_201_OFS_LOC3_205, TypeClass.BOOL_None);
            IDebugValue offsetDebug = this.DebugInfo.Read(OPERAND_S198_201_WORK1_LOC3_205, TypeClass.DWORD_None);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, valueDebug, TypeClass.BOOL_None);
            // Only the offset goes to DisplayAddress, with no range value.
            DisplayAddress(Statement, EXTRA_INFO, offsetDebug);
            return new Sequence(S207);
        }

        /// <summary>
        /// Same as S207, except that the INT_DWORD source operand also gets a debug-info UID, as in
        /// S203 compared with S202.
        /// </summary>
        private Sequence S208(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement op1 = null;

            INativeIdent OPERAND_S198_201_WORK1_LOC3_205 = this.GetLocalSlot(Location.S606);
            // Despite its name, this constant is 16777215.
            IConstant CONST_S199_0 = GetConstant(TypeClass.UDINT_None, 16777215);
            IIdent WORK2_LOC11_204 = Statement.Operands[0].Operand;

            INativeIdent OPERAND_S199_3_200_LOC3_199 = this.GetDB_DI_Reg(Statement.Range);
            INativeIndirect OPERAND_S198_201_INDIRECT_PTR_LOC3_201_OFS_LOC3_205 = INDIRECT_PTR_SLOT_OFFSET(OPERAND_S199_3_200_LOC3_199, OPERAND_S198_201_WORK1_LOC3_205);
            IConstant CONST_S208_10 = GetConstant(TypeClass.UDINT_None, 0);

            op1 = NewPlusStatement(Statement, PlusOperator.INT_DWORD);
            op1.Types[0] = TypeClass.DWORD_None;

            op1.SetOperand(0, 0, OPERAND_S198_201_WORK1_LOC3_205);
            op1.SetOperand(1, 0, CONST_S199_0);
            // This extra UID request is the only difference from S207.
            op1.SetOperand(2, GetNextDebugInfoUid(Statement.UId), WORK2_LOC11_204);

            op1 = NewPlusStatement(Statement, PlusOperator.MOVE);
            op1.Cond = true;
            op1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), OPERAND_S198_201_INDIRECT_PTR_LOC3_201_OFS_LOC3_205);
            op1.SetOperand(1, 0, CONST_S208_10);

            IDebugValue valueDebug = this.DebugInfo.Read(OPERAND_S198_201_INDIRECT_PTR_LOC3_201_OFS_LOC3_205, TypeClass.BOOL_None);
            IDebugValue offsetDebug = this.DebugInfo.Read(OPERAND_S198_201_WORK1_LOC3_205, TypeClass.DWORD_None);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, valueDebug, TypeClass.BOOL_None);
            DisplayAddress(Statement, EXTRA_INFO, offsetDebug);
            // The returned delegate is bound to this same handler.
            return new Sequence(S208);
        }
    }
}
