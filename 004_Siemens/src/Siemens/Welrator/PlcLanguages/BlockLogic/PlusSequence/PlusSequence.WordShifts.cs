/*
 * Builds the Plus statement sequences for the word shift instructions SLW, SRW and SSI. The S154
 * forms take the shift count from ACCU2 through the Dr154 local slot, and the S155 forms take it
 * from the instruction's first operand. Each method emits the same steps in order: an optional
 * break instruction, then a BR between ACCU1 and the Iw4 local slot, then (S154 only) a BR between
 * ACCU2 and Dr154, then a shift statement with Iw4 as operands 0 and 1 and the count as operand 2,
 * then a BR that swaps the first BR's operands. Debug reads taken around these statements feed the
 * Calc helpers and the Display calls, and each method returns a Sequence built from itself.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Compiler = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    /// <summary>
    /// class for compiling S154, S155 instructions.
    /// </summary>
    partial class PlusSequence
    {
        /// <summary>
        /// Emits the left word shift whose count comes from ACCU2; PlusOperator.LW selects the left
        /// direction, and the rest of the body matches S154_SRW.
        /// </summary>
        private Sequence S154_SLW(IAwlStatement Statement)
        {
            // The break instruction is added before any other statement, so a breakpoint stops
            // ahead of the whole shift sequence.
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            IPlusStatement WriteP = null;
            // Iw4 is the working copy of the word being shifted. It appears as operand 0 of the
            // first BR, operands 0 and 1 of the shift, and operand 1 of the last BR.
            IIdent Iw4 = GetLocalSlot(Location.Iw4);
            IIdent Accu1 = GetACCU(1);

            IPlusStatement WriteR = null;
            // Dr154 holds the shift count for the S154 forms. The S155 forms use the instruction
            // operand instead, so they have no second BR.
            IIdent R154 = GetLocalSlot(Location.Dr154);
            IIdent Accu2 = GetACCU(2);

            IPlusStatement ReadS = null;

            IPlusStatement Compare = null;

            // BR with Iw4 as operand 0 and ACCU1 as operand 1, typed Word against AccuBase, which
            // ties the 16-bit slot to the accumulator.
            WriteP = this.NewPlusStatement(Statement, PlusOperator.BR);
            WriteP.Types[0] = TypeClass.Word;
            WriteP.Types[1] = TypeClass.AccuBase;
            WriteP.SetOperand(0, 0, Iw4);
            WriteP.SetOperand(1, 0, Accu1);

            // Second BR pairs Dr154 with ACCU2 as a Dword, so the full accumulator width is
            // available as the count.
            WriteR = this.NewPlusStatement(Statement, PlusOperator.BR);
            WriteR.Types[0] = TypeClass.Dword;
            WriteR.Types[1] = TypeClass.AccuBase;
            WriteR.SetOperand(0, 0, R154);
            WriteR.SetOperand(1, 0, Accu2);

            // Both reads come before ReadS is created, so iw4 and r154 are the inputs that CalcSLW
            // receives. The count is read as Dint although the BR above types it as Dword.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue iw4 = DebugInfo.Read(Iw4, TypeClass.Word);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue r154 = DebugInfo.Read(R154, TypeClass.Dint);

            // STW = true marks this statement as the one whose status word the DisplayStw call
            // describes. Operand 2 is the count slot, typed Dint through Types[1].
            ReadS = this.NewPlusStatement(Statement, PlusOperator.LW);
            ReadS.STW = true;
            ReadS.Types[0] = TypeClass.Word;
            ReadS.Types[1] = TypeClass.Dint;
            ReadS.SetOperand(0, 0, Iw4);
            ReadS.SetOperand(1, 0, Iw4);
            ReadS.SetOperand(2, 0, R154);

            // This second read of Iw4 comes after ReadS, unlike iw4 above; it is the value that
            // DisplayValue shows as the operand.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue s = DebugInfo.Read(Iw4, TypeClass.Word);

            // BR with its operands reversed from WriteP: ACCU1 is operand 0 and Iw4 is operand 1,
            // with AccuBase and Word typing.
            Compare = this.NewPlusStatement(Statement, PlusOperator.BR);
            Compare.Types[0] = TypeClass.AccuBase;
            Compare.Types[1] = TypeClass.Word;
            Compare.SetOperand(0, 0, Accu1);
            Compare.SetOperand(1, 0, Iw4);

            // The status value is computed from the count and the word read before the shift, not
            // from s.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue s_slw = CalcSLW(r154, iw4);

            // The three Display calls use the RLO_INFO, OPERAND_INFO and EXTRA_INFO slots. The
            // status display names OV, A0 and A1 in that order, and the same call appears in all
            // six methods.
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, s, TypeClass.Word);
            DisplayStw(Statement, EXTRA_INFO, s_slw, "OV", "A0", "A1");

            // The returned Sequence wraps this same method, which is the pattern all six methods
            // follow.
            return new Sequence(S154_SLW);
        }

        /// <summary>
        /// Right word shift with the count from ACCU2. It matches S154_SLW except for
        /// PlusOperator.RW and the CalcSRW call.
        /// </summary>
        private Sequence S154_SRW(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            IPlusStatement WriteP = null;
            IIdent Iw4 = GetLocalSlot(Location.Iw4);
            IIdent Accu1 = GetACCU(1);

            IPlusStatement WriteR = null;
            IIdent R154 = GetLocalSlot(Location.Dr154);
            IIdent Accu2 = GetACCU(2);

            IPlusStatement ReadS = null;

            IPlusStatement Compare = null;

            WriteP = this.NewPlusStatement(Statement, PlusOperator.BR);
            WriteP.Types[0] = TypeClass.Word;
            WriteP.Types[1] = TypeClass.AccuBase;
            WriteP.SetOperand(0, 0, Iw4);
            WriteP.SetOperand(1, 0, Accu1);

            WriteR = this.NewPlusStatement(Statement, PlusOperator.BR);
            WriteR.Types[0] = TypeClass.Dword;
            WriteR.Types[1] = TypeClass.AccuBase;
            WriteR.SetOperand(0, 0, R154);
            WriteR.SetOperand(1, 0, Accu2);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue iw4 = DebugInfo.Read(Iw4, TypeClass.Word);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue r154 = DebugInfo.Read(R154, TypeClass.Dint);

            // RW with Types[0] = Word types the shifted value as unsigned, which separates this
            // method from S154_SSI.
            ReadS = this.NewPlusStatement(Statement, PlusOperator.RW);
            ReadS.STW = true;
            ReadS.Types[0] = TypeClass.Word;
            ReadS.Types[1] = TypeClass.Dint;
            ReadS.SetOperand(0, 0, Iw4);
            ReadS.SetOperand(1, 0, Iw4);
            ReadS.SetOperand(2, 0, R154);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue s = DebugInfo.Read(Iw4, TypeClass.Word);

            Compare = this.NewPlusStatement(Statement, PlusOperator.BR);
            Compare.Types[0] = TypeClass.AccuBase;
            Compare.Types[1] = TypeClass.Word;
            Compare.SetOperand(0, 0, Accu1);
            Compare.SetOperand(1, 0, Iw4);

            // As in S154_SLW, the status comes from the count and the word read before the shift.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue s_srw = CalcSRW(r154, iw4);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, s, TypeClass.Word);
            DisplayStw(Statement, EXTRA_INFO, s_srw, "OV", "A0", "A1");

            return new Sequence(S154_SRW);
        }


        /// <summary>
        /// Shift with the count from ACCU2 that uses PlusOperator.RW like S154_SRW. It differs from
        /// S154_SRW only in Types[0] and the CalcSSI call.
        /// </summary>
        private Sequence S154_SSI(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            IPlusStatement WriteP = null;
            IIdent Iw4 = GetLocalSlot(Location.Iw4);
            IIdent Accu1 = GetACCU(1);

            IPlusStatement WriteR = null;
            IIdent R154 = GetLocalSlot(Location.Dr154);
            IIdent Accu2 = GetACCU(2);

            IPlusStatement ReadS = null;

            IPlusStatement Compare = null;

            WriteP = this.NewPlusStatement(Statement, PlusOperator.BR);
            WriteP.Types[0] = TypeClass.Word;
            WriteP.Types[1] = TypeClass.AccuBase;
            WriteP.SetOperand(0, 0, Iw4);
            WriteP.SetOperand(1, 0, Accu1);

            WriteR = this.NewPlusStatement(Statement, PlusOperator.BR);
            WriteR.Types[0] = TypeClass.Dword;
            WriteR.Types[1] = TypeClass.AccuBase;
            WriteR.SetOperand(0, 0, R154);
            WriteR.SetOperand(1, 0, Accu2);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue iw4 = DebugInfo.Read(Iw4, TypeClass.Word);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue r154 = DebugInfo.Read(R154, TypeClass.Dint);

            ReadS = this.NewPlusStatement(Statement, PlusOperator.RW);
            ReadS.STW = true;
            // Types[0] = Int where S154_SRW has Word, so the right shift is typed as signed, while
            // the reads and the final BR still treat Iw4 as Word.
            ReadS.Types[0] = TypeClass.Int;
            ReadS.Types[1] = TypeClass.Dint;
            ReadS.SetOperand(0, 0, Iw4);
            ReadS.SetOperand(1, 0, Iw4);
            ReadS.SetOperand(2, 0, R154);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue s = DebugInfo.Read(Iw4, TypeClass.Word);

            Compare = this.NewPlusStatement(Statement, PlusOperator.BR);
            Compare.Types[0] = TypeClass.AccuBase;
            Compare.Types[1] = TypeClass.Word;
            Compare.SetOperand(0, 0, Accu1);
            Compare.SetOperand(1, 0, Iw4);

            // CalcSSI receives the count and the word from before the shift, in the same order as
            // CalcSLW and CalcSRW.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue s_ssi = CalcSSI(r154, iw4);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, s, TypeClass.Word);
            DisplayStw(Statement, EXTRA_INFO, s_ssi, "OV", "A0", "A1");

            return new Sequence(S154_SSI);
        }



        /// <summary>
        /// Operand-count counterpart of S154_SSI: the count comes from the instruction's first
        /// operand, and there is no Dr154 slot and no BR from ACCU2.
        /// </summary>
        private Sequence S155_SSI(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            IPlusStatement WriteP = null;
            IIdent Iw4 = GetLocalSlot(Location.Iw4);
            IIdent Accu1 = GetACCU(1);
            // Needs the statement to carry at least one operand, because index 0 is read without a
            // check.
            IIdent Operand = Statement.Operands[0].Operand;
            IPlusStatement ReadS = null;

            IPlusStatement Compare = null;

            WriteP = this.NewPlusStatement(Statement, PlusOperator.BR);
            WriteP.Types[0] = TypeClass.Word;
            WriteP.Types[1] = TypeClass.AccuBase;
            WriteP.SetOperand(0, 0, Iw4);
            WriteP.SetOperand(1, 0, Accu1);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue iw4 = DebugInfo.Read(Iw4, TypeClass.Word);

            // The count is read as Dint straight from the instruction operand, before the shift
            // statement, and is later passed to both CalcSSI and SetRealStatement.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue s = DebugInfo.Read(Operand, TypeClass.Dint);


            // Same signed typing as S154_SSI, but operand 2 is the instruction operand and not a
            // local slot.
            ReadS = this.NewPlusStatement(Statement, PlusOperator.RW);
            ReadS.STW = true;
            ReadS.Types[0] = TypeClass.Int;
            ReadS.Types[1] = TypeClass.Dint;
            ReadS.SetOperand(0, 0, Iw4);
            ReadS.SetOperand(1, 0, Iw4);
            ReadS.SetOperand(2, 0, Operand);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue dinta = DebugInfo.Read(Iw4, TypeClass.Word);

            Compare = this.NewPlusStatement(Statement, PlusOperator.BR);
            Compare.Types[0] = TypeClass.AccuBase;
            Compare.Types[1] = TypeClass.Word;
            Compare.SetOperand(0, 0, Accu1);
            Compare.SetOperand(1, 0, Iw4);

            // s here is the count, not the shifted word; the post-shift word is dinta, which goes
            // to DisplayValue.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ssi = CalcSSI(s, iw4);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, dinta, TypeClass.Word);
            DisplayStw(Statement, EXTRA_INFO, ssi, "OV", "A0", "A1");


            /*
               * Please note that there is one special case with this sequence, we need to put an
               * statement to keep s alive for the segment error workaround, 
            */
            SetRealStatement(s, ReadS, 2, RealStatementLinkMode.KeepReadOperandAlive);

            return new Sequence(S155_SSI);
        }


        /// <summary>
        /// Left word shift whose count is the instruction's first operand. It follows the structure
        /// of S155_SSI, using LW with Word typing and CalcSLW.
        /// </summary>
        private Sequence S155_SLW(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement WriteP = null;
            IIdent Iw4 = GetLocalSlot(Location.Iw4);
            IIdent Accu1 = GetACCU(1);
            IIdent Operand = Statement.Operands[0].Operand;
            IPlusStatement ReadS = null;

            IPlusStatement Compare = null;

            WriteP = this.NewPlusStatement(Statement, PlusOperator.BR);
            WriteP.Types[0] = TypeClass.Word;
            WriteP.Types[1] = TypeClass.AccuBase;
            WriteP.SetOperand(0, 0, Iw4);
            WriteP.SetOperand(1, 0, Accu1);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue iw4 = DebugInfo.Read(Iw4, TypeClass.Word);

            // The count is read before ReadS so that CalcSLW gets the value in effect at the
            // shift.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue s = DebugInfo.Read(Operand, TypeClass.Dint);


            // Operand 2 is the instruction operand, which is the index that SetRealStatement links
            // below.
            ReadS = this.NewPlusStatement(Statement, PlusOperator.LW);
            ReadS.STW = true;
            ReadS.Types[0] = TypeClass.Word;
            ReadS.Types[1] = TypeClass.Dint;
            ReadS.SetOperand(0, 0, Iw4);
            ReadS.SetOperand(1, 0, Iw4);
            ReadS.SetOperand(2, 0, Operand);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue dinta = DebugInfo.Read(Iw4, TypeClass.Word);

            Compare = this.NewPlusStatement(Statement, PlusOperator.BR);
            Compare.Types[0] = TypeClass.AccuBase;
            Compare.Types[1] = TypeClass.Word;
            Compare.SetOperand(0, 0, Accu1);
            Compare.SetOperand(1, 0, Iw4);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue slw = CalcSLW(s, iw4);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, dinta, TypeClass.Word);
            DisplayStw(Statement, EXTRA_INFO, slw, "OV", "A0", "A1");

            // Links debug value s to operand index 2 of ReadS using KeepReadOperandAlive, the same
            // link that S155_SSI documents; the S154 forms use a local slot and make no such call.
            SetRealStatement(s, ReadS, 2, RealStatementLinkMode.KeepReadOperandAlive);

            return new Sequence(S155_SLW);
        }

        /// <summary>
        /// Right word shift whose count is the instruction's first operand, typed Word like
        /// S154_SRW. It differs from S155_SLW only in RW and CalcSRW.
        /// </summary>
        private Sequence S155_SRW(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            IPlusStatement WriteP = null;
            IIdent Iw4 = GetLocalSlot(Location.Iw4);
            IIdent Accu1 = GetACCU(1);
            IIdent Operand = Statement.Operands[0].Operand;
            IPlusStatement ReadS = null;

            IPlusStatement Compare = null;

            WriteP = this.NewPlusStatement(Statement, PlusOperator.BR);
            WriteP.Types[0] = TypeClass.Word;
            WriteP.Types[1] = TypeClass.AccuBase;
            WriteP.SetOperand(0, 0, Iw4);
            WriteP.SetOperand(1, 0, Accu1);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue iw4 = DebugInfo.Read(Iw4, TypeClass.Word);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue s = DebugInfo.Read(Operand, TypeClass.Dint);


            // Types[0] = Word keeps this an unsigned right shift; S155_SSI sets Int here instead.
            ReadS = this.NewPlusStatement(Statement, PlusOperator.RW);
            ReadS.STW = true;
            ReadS.Types[0] = TypeClass.Word;
            ReadS.Types[1] = TypeClass.Dint;
            ReadS.SetOperand(0, 0, Iw4);
            ReadS.SetOperand(1, 0, Iw4);
            ReadS.SetOperand(2, 0, Operand);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue dinta = DebugInfo.Read(Iw4, TypeClass.Word);

            Compare = this.NewPlusStatement(Statement, PlusOperator.BR);
            Compare.Types[0] = TypeClass.AccuBase;
            Compare.Types[1] = TypeClass.Word;
            Compare.SetOperand(0, 0, Accu1);
            Compare.SetOperand(1, 0, Iw4);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue srw = CalcSRW(s, iw4);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, dinta, TypeClass.Word);
            DisplayStw(Statement, EXTRA_INFO, srw, "OV", "A0", "A1");

            // Index 2 is the operand position of the instruction operand in ReadS, so s stays tied
            // to the count read.
            SetRealStatement(s, ReadS, 2, RealStatementLinkMode.KeepReadOperandAlive);

            // Returns a Sequence wrapping this same method, like every other method here.
            return new Sequence(S155_SRW);
        }


    }
}
