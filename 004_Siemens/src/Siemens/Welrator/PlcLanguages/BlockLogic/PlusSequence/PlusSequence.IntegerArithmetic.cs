/*
 * Emits the Plus statements for a family of integer arithmetic AWL statements and records the
 * debug values shown for each one. Every state follows one pattern. It inserts a break instruction
 * when the statement has a breakpoint, gets its accumulator operands and builds the statements in
 * execution order. It requests DebugInfo reads of the inputs and the result at the matching
 * points, computes the status bits from the captured inputs, then displays the RLO, the result and
 * the OS, OV, A0 and A1 bits. The word-sized forms copy ACCU 1 and ACCU 2 into local slots,
 * operate there and write back into ACCU 1, while S133 and S134_NEGD work on the accumulators
 * directly.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Logic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Compiler;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Compiler.MnemonicInfo;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Compiler.SpocUtilities;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeImplementation;
using Siemens.Welrator.Lang.Types.DOLExternal.BitOperations;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    /// <summary>
    /// Class implementing the PlusSequences for S13 and derived MCodes.
    ///
    /// The PlusSequences are structured as a finite state machine.
    /// Each state is implemented as private method taking an IAwlStatement AwlStatement as argument and returning a Sequence.
    /// The next state is the continuation in the Sequence returned.
    /// </summary>
    internal partial class PlusSequence
    {
        /// <summary>
        /// Handles a word-sized two-operand operation whose operator is not fixed here: the
        /// arithmetic step uses NewPlusStatement(Statement) without a PlusOperator, so it takes
        /// whatever operation the AWL statement carries. i10 and i20 hold the words taken from ACCU
        /// 1 and ACCU 2, and i30 receives the Int result.
        /// </summary>
        private Sequence S131_sub_add(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled) this.AddBreakInstruction(Statement);
            IPlusStatement i1 = null;
            var i10 = GetLocalSlot(Location.Local);
            var i11 = GetACCU(1);
            IPlusStatement i2 = null;
            var i20 = GetLocalSlot(Location.Local);
            var i21 = GetACCU(2);
            IPlusStatement i3 = null;
            var i30 = GetLocalSlot(Location.Local);
            IPlusStatement i4 = null;
            // Types[n] gives the width of operand n: here the word slot i10 is operand 0 and ACCU
            // 1 is operand 1, and i4 below reverses both to write a word back into the
            // accumulator.
            i1 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i1.Types[0] = TypeClass.t_Word;
            i1.Types[1] = TypeClass.t_DWord;
            i1.SetOperand(0, 0, i10);
            i1.SetOperand(1, 0, i11);
            i2 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i2.Types[0] = TypeClass.t_Word;
            i2.Types[1] = TypeClass.t_DWord;
            i2.SetOperand(0, 0, i20);
            i2.SetOperand(1, 0, i21);
            // The inputs are read after both slot copies and before the operation is built, so
            // CalcStw works on the operands as they were going into it.
            var i10_value = DebugInfo.Read(i10, TypeClass.t_Int);
            var i20_value = DebugInfo.Read(i20, TypeClass.t_Int);
            // Operand 0 is the result slot i30, followed by ACCU 2's word and then ACCU 1's word;
            // STW is set only on this statement, not on the copies around it.
            i3 = NewPlusStatement(Statement);
            i3.STW = true;
            i3.Types[0] = TypeClass.t_Int;
            i3.SetOperand(0, 0, i30);
            i3.SetOperand(1, 0, i20);
            i3.SetOperand(2, 0, i10);
            var i30_value = DebugInfo.Read(i30, TypeClass.t_Int);
            // Writes the Int result back into ACCU 1; no statement here writes ACCU 2, so it keeps
            // its value.
            i4 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i4.Types[0] = TypeClass.t_DWord;
            i4.Types[1] = TypeClass.t_Word;
            i4.SetOperand(0, 0, i11);
            i4.SetOperand(1, 0, i30);
            // CalcStw receives ACCU 2's value first and ACCU 1's second, matching the operand
            // order of i3; swapping them would give wrong flags for any order-sensitive operation.
            var i6_8 = CalcStw(Statement, i20_value, i10_value);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, i30_value, TypeClass.t_Int);
            DisplayStw(Statement, EXTRA_INFO, i6_8, "OS", "OV", "A0", "A1");

            return new Sequence(S131_sub_add);
        }

        /// <summary>
        /// Uses DIV_D typed as Int on the words taken from ACCU 2 and ACCU 1, producing two
        /// results, i3_50 and i3_51, which the later steps both place into ACCU 1.
        /// </summary>
        private Sequence S131_div(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled) this.AddBreakInstruction(Statement);
            IPlusStatement i1_4 = null;
            var i1_40 = GetLocalSlot(Location.Local);
            var i1_41 = GetACCU(1);
            IPlusStatement i2_4 = null;
            var i2_40 = GetLocalSlot(Location.Local);
            var i2_41 = GetACCU(2);
            IPlusStatement i3_5 = null;
            var i3_50 = GetLocalSlot(Location.Local);
            var i3_51 = GetLocalSlot(Location.Local);
            IPlusStatement i4_4 = null;
            IPlusStatement i5_4 = null;
            // The constant is DInt-typed and only serves as the third operand of the SELECT_I
            // step.
            var i5_40 = GetConstant(TypeClass.t_DInt, 16L);
            IPlusStatement i6_4 = null;
            i1_4 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i1_4.Types[0] = TypeClass.t_Word;
            i1_4.Types[1] = TypeClass.t_DWord;
            i1_4.SetOperand(0, 0, i1_40);
            i1_4.SetOperand(1, 0, i1_41);
            i2_4 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i2_4.Types[0] = TypeClass.t_Word;
            i2_4.Types[1] = TypeClass.t_DWord;
            i2_4.SetOperand(0, 0, i2_40);
            i2_4.SetOperand(1, 0, i2_41);
            // Operands 0 and 1 are both results here, since i3_50 and i3_51 are written nowhere
            // else; operands 2 and 3 are the words from ACCU 2 and ACCU 1.
            i3_5 = NewPlusStatement(Statement, PlusOperator.DIV_D);
            i3_5.STW = true;
            i3_5.Types[0] = TypeClass.t_Int;
            i3_5.SetOperand(0, 0, i3_50);
            i3_5.SetOperand(1, 0, i3_51);
            i3_5.SetOperand(2, 0, i2_40);
            i3_5.SetOperand(3, 0, i1_40);
            // These reads come after DIV_D is built but target the input slots, which DIV_D does
            // not write, so they still hold the input words.
            var i2_40_value = DebugInfo.Read(i2_40, TypeClass.t_Int);
            var i1_40_value = DebugInfo.Read(i1_40, TypeClass.t_Int);
            i4_4 = NewPlusStatement(Statement, PlusOperator.MOVE_W);
            i4_4.Types[0] = TypeClass.t_DWord;
            i4_4.Types[1] = TypeClass.t_Word;
            i4_4.SetOperand(0, 0, i1_41);
            i4_4.SetOperand(1, 0, i3_51);
            // Uses the constant 16 as the second operand when applied to ACCU 1. This must run
            // after the MOVE_W that stores the remainder and before the LS_DI that merges the
            // quotient, or the two halves end up in the wrong places.
            i5_4 = NewPlusStatement(Statement, PlusOperator.SELECT_I);
            i5_4.Types[0] = TypeClass.t_DWord;
            i5_4.Types[1] = TypeClass.t_UInt;
            i5_4.SetOperand(0, 0, i1_41);
            i5_4.SetOperand(1, 0, i1_41);
            i5_4.SetOperand(2, 0, i5_40);
            i6_4 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i6_4.Types[0] = TypeClass.t_DWord;
            i6_4.Types[1] = TypeClass.t_Word;
            i6_4.SetOperand(0, 0, i1_41);
            i6_4.SetOperand(1, 0, i3_50);
            // ACCU 1 is read as a full DWord because after the last LS_DI it carries both DIV_D
            // results, and that whole value is what gets displayed.
            var i1_41_value = DebugInfo.Read(i1_41, TypeClass.t_DWord);
            // The status bits come from the two input words, in the same ACCU 2, ACCU 1 order as
            // the DIV_D operands, not from the results.
            var i6_8 = CalcDIV_I(i2_40_value, i1_40_value);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, i1_41_value, TypeClass.t_DWord);
            DisplayStw(Statement, EXTRA_INFO, i6_8, "OS", "OV", "A0", "A1");

            return new Sequence(S131_div);
        }

        /// <summary>
        /// Uses MUL_I typed Int but writes the product straight into ACCU 1 rather than into a
        /// local slot, so unlike S131_sub_add there is no write-back step. The result is read and
        /// shown as DInt, the accumulator's full width.
        /// </summary>
        private Sequence S132(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled) this.AddBreakInstruction(Statement);
            IPlusStatement i1_6 = null;
            var i1_60 = GetLocalSlot(Location.Local);
            var i1_61 = GetACCU(1);
            IPlusStatement i2_6 = null;
            var i2_60 = GetLocalSlot(Location.Local);
            var i2_61 = GetACCU(2);
            IPlusStatement i3_7 = null;
            i1_6 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i1_6.Types[0] = TypeClass.t_Word;
            i1_6.Types[1] = TypeClass.t_DWord;
            i1_6.SetOperand(0, 0, i1_60);
            i1_6.SetOperand(1, 0, i1_61);
            i2_6 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i2_6.Types[0] = TypeClass.t_Word;
            i2_6.Types[1] = TypeClass.t_DWord;
            i2_6.SetOperand(0, 0, i2_60);
            i2_6.SetOperand(1, 0, i2_61);
            // Read before MUL_I overwrites ACCU 1; these slot values are the inputs passed to
            // CalcMUL_I.
            var i1_60_value = DebugInfo.Read(i1_60, TypeClass.t_Int);
            var i2_60_value = DebugInfo.Read(i2_60, TypeClass.t_Int);
            i3_7 = NewPlusStatement(Statement, PlusOperator.MUL_I);
            i3_7.STW = true;
            i3_7.Types[0] = TypeClass.t_Int;
            i3_7.SetOperand(0, 0, i1_61);
            i3_7.SetOperand(1, 0, i2_60);
            i3_7.SetOperand(2, 0, i1_60);
            var i1_61_value = DebugInfo.Read(i1_61, TypeClass.t_DInt);
            // CalcMUL_I gets ACCU 1's value first, which is the reverse of the MUL_I operand
            // order.
            var i6_9 = CalcMUL_I(i1_60_value, i2_60_value);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, i1_61_value, TypeClass.t_DInt);
            DisplayStw(Statement, EXTRA_INFO, i6_9, "OS", "OV", "A0", "A1");

            return new Sequence(S132);
        }

        /// <summary>
        /// Applies the statement's own operator to the full 32-bit accumulators with no local
        /// slots: ACCU 1 is both the result and the second input, and ACCU 2 is the first input.
        /// </summary>
        private Sequence S133(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled) this.AddBreakInstruction(Statement);
            var i0_9 = GetACCU(2);
            var i1_11 = GetACCU(1);
            IPlusStatement i2_8 = null;
            // ACCU 1 must be read here, before the operation, because i2_8 overwrites it; the
            // later read of the same operand returns the result instead.
            var i0_9_value = DebugInfo.Read(i0_9, TypeClass.t_DInt);
            var i1_11_value = DebugInfo.Read(i1_11, TypeClass.t_DInt);
            i2_8 = NewPlusStatement(Statement);
            i2_8.STW = true;
            i2_8.Types[0] = TypeClass.t_DInt;
            i2_8.SetOperand(0, 0, i1_11);
            i2_8.SetOperand(1, 0, i0_9);
            i2_8.SetOperand(2, 0, i1_11);
            var i1_8_2 = DebugInfo.Read(i1_11, TypeClass.t_DInt);
            // The flags come from the values before the operation, ACCU 2 first and then ACCU 1,
            // in the same order as in S131_sub_add.
            var i2_12 = CalcStw(Statement, i0_9_value, i1_11_value);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, i1_8_2, TypeClass.t_DInt);
            DisplayStw(Statement, EXTRA_INFO, i2_12, "OS", "OV", "A0", "A1");

            return new Sequence(S133);
        }

        /// <summary>
        /// Negates ACCU 1 in place as DInt. As in S133, the input is read before NEG_D overwrites
        /// the accumulator, and a second read afterwards yields the displayed result.
        /// </summary>
        private Sequence S134_NEGD(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled) this.AddBreakInstruction(Statement);
            var i0_11 = GetACCU(1);
            IPlusStatement i1_14 = null;
            var i0_11_value = DebugInfo.Read(i0_11, TypeClass.t_DInt);
            i1_14 = NewPlusStatement(Statement, PlusOperator.NEG_D);
            i1_14.STW = true;
            i1_14.Types[0] = TypeClass.t_DInt;
            i1_14.SetOperand(0, 0, i0_11);
            i1_14.SetOperand(1, 0, i0_11);
            var i1_11_1 = DebugInfo.Read(i0_11, TypeClass.t_DInt);
            var i2_18 = CalcNEG_D(i0_11_value);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, i1_11_1, TypeClass.t_DInt);
            DisplayStw(Statement, EXTRA_INFO, i2_18, "OS", "OV", "A0", "A1");

            return new Sequence(S134_NEGD);
        }

        /// <summary>
        /// Negates only the word taken from ACCU 1. NEG_D is typed Int here and works between two
        /// local slots, and the final LS_DI merges the result back into ACCU 1. The displayed value
        /// is the negated word from i2_10, not the whole accumulator.
        /// </summary>
        private Sequence S134_NEGI(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled) this.AddBreakInstruction(Statement);

            IPlusStatement i1_17 = null;
            var i1_170 = GetLocalSlot(Location.Local);
            var i1_171 = GetACCU(1);
            IPlusStatement i2_1 = null;
            var i2_10 = GetLocalSlot(Location.Local);
            IPlusStatement i3_10 = null;
            i1_17 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i1_17.Types[0] = TypeClass.t_Word;
            i1_17.Types[1] = TypeClass.t_DWord;
            i1_17.SetOperand(0, 0, i1_170);
            i1_17.SetOperand(1, 0, i1_171);
            var i1_170_value = DebugInfo.Read(i1_170, TypeClass.t_Int);
            i2_1 = NewPlusStatement(Statement, PlusOperator.NEG_D);
            i2_1.STW = true;
            i2_1.Types[0] = TypeClass.t_Int;
            i2_1.SetOperand(0, 0, i2_10);
            i2_1.SetOperand(1, 0, i1_170);
            var i2_10_value = DebugInfo.Read(i2_10, TypeClass.t_Int);
            i3_10 = NewPlusStatement(Statement, PlusOperator.LS_DI);
            i3_10.Types[0] = TypeClass.t_DWord;
            i3_10.Types[1] = TypeClass.t_Word;
            i3_10.SetOperand(0, 0, i1_171);
            i3_10.SetOperand(1, 0, i2_10);
            // CalcNEG_I takes the word read before negation, matching the Int typing of the NEG_D
            // step rather than the DInt form used in S134_NEGD.
            var i6_16 = CalcNEG_I(i1_170_value);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, i2_10_value, TypeClass.t_Int);
            DisplayStw(Statement, EXTRA_INFO, i6_16, "OS", "OV", "A0", "A1");

            return new Sequence(S134_NEGI);
        }
    }
}
