/*
 * Translates jump-type AWL statements into Plus statements plus debug display calls, with one
 * private method per statement kind. Each method may first request a break instruction. It then
 * fetches global, local or accumulator slots and the AWL statement's first operand. Next it
 * creates Plus statements in emission order through NewPlusStatement and sets their operands and
 * conditions. Alongside this it captures debug values from DebugInfo and shows the RLO. Most
 * methods also show status word bits computed from a captured word. Each method ends by setting
 * RloDebugValue to a ReadRlo snapshot and returns itself as the Sequence result.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
#pragma warning disable 1591
#pragma warning disable 3009
#pragma warning disable 162

    internal partial class PlusSequence
    {
        #region StatementSequences

#pragma warning disable 0219, 1591
        /// <summary>
        /// Emits a conditional COPY_MEMserOP of the first operand followed by a JUMP, and shows the
        /// RLO computed by CalcJMP without keeping it.
        /// </summary>
        private Sequence S164(IAwlStatement Statement)
        { // S164
            // Checked before any Plus statement is created, so a requested break is issued ahead
            // of everything this statement produces; the same check opens every handler here.
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            IPlusStatement Stmt_305 = null;
            // The AWL statement's first operand becomes operand 0 of the copy; an empty Operands
            // list would throw here, before anything is emitted.
            IIdent ingrp_77 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            IPlusStatement Stmt_306 = null;
            Stmt_305 = this.NewPlusStatement(Statement, PlusOperator.COPY_MEMserOP);
            // Only the copy is marked conditional; the JUMP keeps whatever settings
            // NewPlusStatement gives it.
            Stmt_305.Cond = true;
            ((IBaseStatement)(Stmt_305)).SetOperand(0, 0, ingrp_77);
            Stmt_306 = this.NewPlusStatement(Statement, PlusOperator.JUMP);
            // Snapshot taken before RloDebugValue is overwritten, so the CalcJMP result serves
            // only the DisplayRlo call below.
            IDebugValue Debug_RloDebugValue_14 = DebugInfo.ReadRlo();
            RloDebugValue = CalcJMP(this.RloDebugValue);
            this.DisplayRlo(Statement, RLO_INFO);
            // Restoring from the snapshot means later handlers see the ReadRlo value, not the
            // CalcJMP value.
            RloDebugValue = Debug_RloDebugValue_14;
            // Returns its own method group, so the caller gets this handler back as the Sequence.
            return S164;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// Same copy-and-jump emission as S164, preceded by an STW_LOAD of global CONNECT slot 8,
        /// and additionally shows the BR bit.
        /// </summary>
        private Sequence S165(IAwlStatement Statement)
        { // S165
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            IPlusStatement Stmt_307 = null;
            // Slot 8 is both the STW_LOAD operand and the word from which the BR display is
            // computed, so the two stay tied to the same ident.
            INativeIdent ing_902 = GetGlobalSlot(Location.CONNECT, 8);
            IPlusStatement Stmt_308 = null;
            IIdent ingrp_78 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            IPlusStatement Stmt_309 = null;
            Stmt_307 = this.NewPlusStatement(Statement, PlusOperator.STW_LOAD);
            ((IBaseStatement)(Stmt_307)).SetOperand(0, 0, ing_902);
            // Captured after STW_LOAD is created and before the conditional copy and jump, and
            // read as a WORD because CalcGET_STW_BR extracts a status bit from it.
            IDebugValue Debug_PreConditionData_9 = DebugInfo.Read(ing_902, TypeClass.WORD);
            Stmt_308 = this.NewPlusStatement(Statement, PlusOperator.COPY_MEMserOP);
            Stmt_308.Cond = true;
            ((IBaseStatement)(Stmt_308)).SetOperand(0, 0, ingrp_78);
            Stmt_309 = this.NewPlusStatement(Statement, PlusOperator.JUMP);
            IDebugValue Debug_RloDebugValue_15 = DebugInfo.ReadRlo();
            // As in S164, the CalcJMP result is used only for the RLO display and is replaced by
            // the snapshot on the last line.
            RloDebugValue = CalcJMP(this.RloDebugValue);
            this.DisplayRlo(Statement, RLO_INFO);
            IDebugValue Debug_True_8 = CalcGET_STW_BR(Debug_PreConditionData_9);
            // The label array names the single bit that CalcGET_STW_BR returns; a different Calc
            // call would need a matching label.
            this.DisplayStw(Statement, OPERAND_INFO, Debug_True_8, new[]{"BR"});
            RloDebugValue = Debug_RloDebugValue_15;
            return S165;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// Emits a single conditional JL to the first operand and shows the BR bit from global
        /// CONNECT slot 8.
        /// </summary>
        private Sequence S166(IAwlStatement Statement)
        { // S166
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            INativeIdent ing_901 = GetGlobalSlot(Location.CONNECT, 8);
            IPlusStatement Stmt_310 = null;
            IIdent ingrp_79 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            // The word is read before the JL is created; nothing is emitted between fetching the
            // slot and this read.
            IDebugValue Debug_PreConditionData_10 = DebugInfo.Read(ing_901, TypeClass.WORD);
            Stmt_310 = this.NewPlusStatement(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_310)).StatementCondition = PLInterface.Condition.U;
            ((IBaseStatement)(Stmt_310)).SetOperand(0, 0, ingrp_79);
            IDebugValue Debug_RloDebugValue_16 = DebugInfo.ReadRlo();
            // Unlike S164 and S165, RloDebugValue is not recomputed before DisplayRlo; it is only
            // set to the snapshot afterwards.
            this.DisplayRlo(Statement, RLO_INFO);
            IDebugValue Debug_Condition_7 = CalcGET_STW_BR(Debug_PreConditionData_10);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_7, new[]{"BR"});
            RloDebugValue = Debug_RloDebugValue_16;
            return S166;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// Emits OPEN, RESET and A statements that share a local CONNECT slot and global CONNECT
        /// slot 4, then shows the OS bit from the local slot.
        /// </summary>
        private Sequence S167(IAwlStatement Statement)
        { // S167
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            IPlusStatement Stmt_311 = null;
            INativeIdent ing_904 = GetLocalSlot(Location.CONNECT);
            INativeIdent ing_903 = GetGlobalSlot(Location.CONNECT, 4);
            IPlusStatement Stmt_312 = null;
            IPlusStatement Stmt_313 = null;
            IIdent ingrp_80 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            // OPEN receives the local slot as operand 0 and global slot 4 as operand 1; RESET then
            // takes global slot 4 alone.
            Stmt_311 = this.NewPlusStatement(Statement, PlusOperator.OPEN);
            ((IBaseStatement)(Stmt_311)).SetOperand(0, 0, ing_904);
            ((IBaseStatement)(Stmt_311)).SetOperand(1, 0, ing_903);
            Stmt_312 = this.NewPlusStatement(Statement, PlusOperator.RESET);
            ((IBaseStatement)(Stmt_312)).SetOperand(0, 0, ing_903);
            // Read from the local slot after OPEN and RESET are created but before A, which uses
            // the same local slot as operand 0 and the first AWL operand as operand 1.
            IDebugValue Debug_PreConditionData_11 = DebugInfo.Read(ing_904, TypeClass.WORD);
            Stmt_313 = this.NewPlusStatement(Statement, PlusOperator.A);
            ((IBaseStatement)(Stmt_313)).SetOperand(0, 0, ing_904);
            ((IBaseStatement)(Stmt_313)).SetOperand(1, 0, ingrp_80);
            IDebugValue Debug_RloDebugValue_17 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            // OS is computed from the local slot word, not from global slot 4.
            IDebugValue Debug_Condition_8 = CalcGET_STW_OS(Debug_PreConditionData_11);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_8, new[]{"OS"});
            RloDebugValue = Debug_RloDebugValue_17;
            return S167;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// JO variant: reads global CONNECT slot 5 and shows OV; it is the only S168 handler that
        /// reads slot 5.
        /// </summary>
        private Sequence S168_JO(IAwlStatement Statement)
        { // S168
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            INativeIdent ing_905 = GetGlobalSlot(Location.CONNECT, 5);
            IPlusStatement Stmt_314 = null;
            IIdent ingrp_81 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            IDebugValue Debug_PreConditionData_12 = DebugInfo.Read(ing_905, TypeClass.WORD);
            Stmt_314 = this.NewPlusStatement(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_314)).StatementCondition = this.GetStatementCondition(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_314)).SetOperand(0, 0, ingrp_81);
            IDebugValue Debug_RloDebugValue_18 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            IDebugValue Debug_Condition_9 = CalcGET_STW_OV(Debug_PreConditionData_12);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_9, new[]{"OV"});
            RloDebugValue = Debug_RloDebugValue_18;
            return S168_JO;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// JUO variant: reads global slots 6 and 7 and shows A0 and A1; JZ, JP, JN and JM build
        /// exactly the same statements and display and differ only in the method they return.
        /// </summary>
        private Sequence S168_JUO(IAwlStatement Statement)
        { // S168
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            INativeIdent ing_906 = GetGlobalSlot(Location.CONNECT, 6);
            INativeIdent ing_907 = GetGlobalSlot(Location.CONNECT, 7);
            IPlusStatement Stmt_315 = null;
            IIdent ingrp_82 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            // Slot 6 supplies the Ax word and slot 7 the Ay word; both reads come before the JL is
            // created.
            IDebugValue Debug_PreConditionDataAx_1 = DebugInfo.Read(ing_906, TypeClass.WORD);
            IDebugValue Debug_PreConditionDataAy_1 = DebugInfo.Read(ing_907, TypeClass.WORD);
            Stmt_315 = this.NewPlusStatement(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_315)).StatementCondition = this.GetStatementCondition(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_315)).SetOperand(0, 0, ingrp_82);
            IDebugValue Debug_RloDebugValue_19 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            // Argument order Ax then Ay matches the label order A0, A1 in the display below;
            // swapping either side mislabels the bits.
            IDebugValue Debug_Condition_10 = CalcGET_STW_A0_A1(Debug_PreConditionDataAx_1, Debug_PreConditionDataAy_1);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_10, new[]{"A0","A1"});
            RloDebugValue = Debug_RloDebugValue_19;
            return S168_JUO;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// JZ variant, identical in emission and display to JUO; only the condition returned by
        /// GetStatementCondition can differ.
        /// </summary>
        private Sequence S168_JZ(IAwlStatement Statement)
        { // S168
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            INativeIdent ing_908 = GetGlobalSlot(Location.CONNECT, 6);
            INativeIdent ing_909 = GetGlobalSlot(Location.CONNECT, 7);
            IPlusStatement Stmt_316 = null;
            IIdent ingrp_83 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            IDebugValue Debug_PreConditionDataAx_2 = DebugInfo.Read(ing_908, TypeClass.WORD);
            IDebugValue Debug_PreConditionDataAy_2 = DebugInfo.Read(ing_909, TypeClass.WORD);
            Stmt_316 = this.NewPlusStatement(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_316)).StatementCondition = this.GetStatementCondition(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_316)).SetOperand(0, 0, ingrp_83);
            IDebugValue Debug_RloDebugValue_20 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            // Same A0 and A1 computation as JUO from slots 6 and 7.
            IDebugValue Debug_Condition_11 = CalcGET_STW_A0_A1(Debug_PreConditionDataAx_2, Debug_PreConditionDataAy_2);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_11, new[]{"A0","A1"});
            RloDebugValue = Debug_RloDebugValue_20;
            return S168_JZ;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// JP variant, built the same way as JUO and JZ, with the JL condition left to
        /// GetStatementCondition.
        /// </summary>
        private Sequence S168_JP(IAwlStatement Statement)
        { // S168
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            INativeIdent ing_910 = GetGlobalSlot(Location.CONNECT, 6);
            INativeIdent ing_911 = GetGlobalSlot(Location.CONNECT, 7);
            IPlusStatement Stmt_317 = null;
            IIdent ingrp_84 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            IDebugValue Debug_PreConditionDataAx_3 = DebugInfo.Read(ing_910, TypeClass.WORD);
            IDebugValue Debug_PreConditionDataAy_3 = DebugInfo.Read(ing_911, TypeClass.WORD);
            Stmt_317 = this.NewPlusStatement(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_317)).StatementCondition = this.GetStatementCondition(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_317)).SetOperand(0, 0, ingrp_84);
            IDebugValue Debug_RloDebugValue_21 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            IDebugValue Debug_Condition_12 = CalcGET_STW_A0_A1(Debug_PreConditionDataAx_3, Debug_PreConditionDataAy_3);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_12, new[]{"A0","A1"});
            RloDebugValue = Debug_RloDebugValue_21;
            return S168_JP;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// JN variant, identical in structure to JUO, JZ and JP.
        /// </summary>
        private Sequence S168_JN(IAwlStatement Statement)
        { // S168
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            INativeIdent ing_912 = GetGlobalSlot(Location.CONNECT, 6);
            INativeIdent ing_913 = GetGlobalSlot(Location.CONNECT, 7);
            IPlusStatement Stmt_318 = null;
            IIdent ingrp_85 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            IDebugValue Debug_PreConditionDataAx_4 = DebugInfo.Read(ing_912, TypeClass.WORD);
            IDebugValue Debug_PreConditionDataAy_4 = DebugInfo.Read(ing_913, TypeClass.WORD);
            Stmt_318 = this.NewPlusStatement(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_318)).StatementCondition = this.GetStatementCondition(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_318)).SetOperand(0, 0, ingrp_85);
            IDebugValue Debug_RloDebugValue_22 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            IDebugValue Debug_Condition_13 = CalcGET_STW_A0_A1(Debug_PreConditionDataAx_4, Debug_PreConditionDataAy_4);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_13, new[]{"A0","A1"});
            RloDebugValue = Debug_RloDebugValue_22;
            return S168_JN;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// JM variant, identical in structure to JUO, JZ, JP and JN.
        /// </summary>
        private Sequence S168_JM(IAwlStatement Statement)
        { // S168
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            INativeIdent ing_914 = GetGlobalSlot(Location.CONNECT, 6);
            INativeIdent ing_915 = GetGlobalSlot(Location.CONNECT, 7);
            IPlusStatement Stmt_319 = null;
            IIdent ingrp_86 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            IDebugValue Debug_PreConditionDataAx_5 = DebugInfo.Read(ing_914, TypeClass.WORD);
            IDebugValue Debug_PreConditionDataAy_5 = DebugInfo.Read(ing_915, TypeClass.WORD);
            Stmt_319 = this.NewPlusStatement(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_319)).StatementCondition = this.GetStatementCondition(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_319)).SetOperand(0, 0, ingrp_86);
            IDebugValue Debug_RloDebugValue_23 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            // Both captured words feed the A0/A1 display even though only the JL condition
            // separates this variant from the others.
            IDebugValue Debug_Condition_14 = CalcGET_STW_A0_A1(Debug_PreConditionDataAx_5, Debug_PreConditionDataAy_5);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_14, new[]{"A0","A1"});
            RloDebugValue = Debug_RloDebugValue_23;
            return S168_JM;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// JPZ variant: reads only global slot 6 and shows A0 alone.
        /// </summary>
        private Sequence S168_JPZ(IAwlStatement Statement)
        { // S168
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            INativeIdent ing_916 = GetGlobalSlot(Location.CONNECT, 6);
            IPlusStatement Stmt_320 = null;
            IIdent ingrp_87 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            IDebugValue Debug_PreConditionDataAx_6 = DebugInfo.Read(ing_916, TypeClass.WORD);
            Stmt_320 = this.NewPlusStatement(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_320)).StatementCondition = this.GetStatementCondition(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_320)).SetOperand(0, 0, ingrp_87);
            IDebugValue Debug_RloDebugValue_24 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            // Uses the single-bit CalcGET_STW_A0, so the label array has only A0.
            IDebugValue Debug_Condition_15 = CalcGET_STW_A0(Debug_PreConditionDataAx_6);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_15, new[]{"A0"});
            RloDebugValue = Debug_RloDebugValue_24;
            return S168_JPZ;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// JMZ variant: reads only global slot 7 and shows A1 alone, the mirror of JPZ.
        /// </summary>
        private Sequence S168_JMZ(IAwlStatement Statement)
        { // S168
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            INativeIdent ing_917 = GetGlobalSlot(Location.CONNECT, 7);
            IPlusStatement Stmt_321 = null;
            IIdent ingrp_88 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            IDebugValue Debug_PreConditionDataAy_6 = DebugInfo.Read(ing_917, TypeClass.WORD);
            Stmt_321 = this.NewPlusStatement(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_321)).StatementCondition = this.GetStatementCondition(Statement, PlusOperator.JL);
            ((IBaseStatement)(Stmt_321)).SetOperand(0, 0, ingrp_88);
            IDebugValue Debug_RloDebugValue_25 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            // Uses the single-bit CalcGET_STW_A1 on the slot 7 word, labelled A1.
            IDebugValue Debug_Condition_16 = CalcGET_STW_A1(Debug_PreConditionDataAy_6);
            this.DisplayStw(Statement, OPERAND_INFO, Debug_Condition_16, new[]{"A1"});
            RloDebugValue = Debug_RloDebugValue_25;
            return S168_JMZ;
        }
#pragma warning restore 0219, 1591

#pragma warning disable 0219, 1591
        /// <summary>
        /// Emits a PUSH, SET, PUSH and L sequence on the local CONNECT2 slot and accumulator 1,
        /// then shows the slot's INT value rather than status bits.
        /// </summary>
        private Sequence S170(IAwlStatement Statement)
        { // S170
            if (Statement.BreakpointEnabled)
                this.AddBreakInstruction(Statement);
            IPlusStatement Stmt_322 = null;
            INativeIdent ing_918 = GetLocalSlot(Location.CONNECT2);
            INativeIdent ing_919 = GetACCU(1);
            IPlusStatement Stmt_323 = null;
            // Typed BOOL with value 1 and used as the third SET operand; the BOOL constant 0 below
            // is the L statement's second operand.
            IConstant cdef_1 = GetConstant(TypeClass.BOOL, 1);
            IPlusStatement Stmt_324 = null;
            IPlusStatement Stmt_325 = null;
            IConstant cdef_2 = GetConstant(TypeClass.BOOL, 0);
            IIdent ingrp_89 = ((IBaseStatement)(Statement)).Operands[0].Operand;
            // Operand 0 is the local CONNECT2 slot typed CARRAY and operand 1 is accumulator 1
            // typed R; the second PUSH mirrors this with operands and types swapped.
            Stmt_322 = this.NewPlusStatement(Statement, PlusOperator.PUSH);
            Stmt_322.Types[0] = TypeClass.CARRAY;
            Stmt_322.Types[1] = TypeClass.R;
            ((IBaseStatement)(Stmt_322)).SetOperand(0, 0, ing_918);
            ((IBaseStatement)(Stmt_322)).SetOperand(1, 0, ing_919);
            // Typed INT, with the slot as both operand 0 and operand 1 and the constant 1 as
            // operand 2.
            Stmt_323 = this.NewPlusStatement(Statement, PlusOperator.SET);
            Stmt_323.Types[0] = TypeClass.INT;
            ((IBaseStatement)(Stmt_323)).SetOperand(0, 0, ing_918);
            ((IBaseStatement)(Stmt_323)).SetOperand(1, 0, ing_918);
            ((IBaseStatement)(Stmt_323)).SetOperand(2, 0, cdef_1);
            // Read after SET and before the second PUSH, so the displayed INT value is the one the
            // slot holds once SET has been emitted.
            IDebugValue Debug_DataX_21 = DebugInfo.Read(ing_918, TypeClass.INT);
            Stmt_324 = this.NewPlusStatement(Statement, PlusOperator.PUSH);
            Stmt_324.Types[0] = TypeClass.R;
            Stmt_324.Types[1] = TypeClass.CARRAY;
            ((IBaseStatement)(Stmt_324)).SetOperand(0, 0, ing_919);
            ((IBaseStatement)(Stmt_324)).SetOperand(1, 0, ing_918);
            // Conditional L with condition LE and three operands: the slot typed CARRAY, the
            // constant 0 and the first AWL operand.
            Stmt_325 = this.NewPlusStatement(Statement, PlusOperator.L);
            ((IBaseStatement)(Stmt_325)).StatementCondition = PLInterface.Condition.LE;
            Stmt_325.Types[0] = TypeClass.CARRAY;
            ((IBaseStatement)(Stmt_325)).SetOperand(0, 0, ing_918);
            ((IBaseStatement)(Stmt_325)).SetOperand(1, 0, cdef_2);
            ((IBaseStatement)(Stmt_325)).SetOperand(2, 0, ingrp_89);
            // Snapshot is taken only after all four Plus statements are created, and RloDebugValue
            // is not changed before DisplayRlo.
            IDebugValue Debug_RloDebugValue_27 = DebugInfo.ReadRlo();
            this.DisplayRlo(Statement, RLO_INFO);
            // Displays the INT value captured after SET under OPERAND_INFO instead of a status
            // word bit.
            this.DisplayValue(Statement, OPERAND_INFO, Debug_DataX_21, TypeClass.INT);
            RloDebugValue = Debug_RloDebugValue_27;
            return S170;
        }
#pragma warning restore 0219, 1591
        #endregion
    }
#pragma warning restore 1591

#pragma warning restore 3009
#pragma warning restore 1591
#pragma warning restore 162
}
