/*
 * Translates single AWL statements into short runs of Plus statements: REAL arithmetic on the
 * accumulators, and conversions between REAL, DINT, INT, BCD16 and BCD32. Each method works in the
 * same order: an optional break instruction, then local slots and accumulator idents, then a DWORD
 * MOVE or a CAST that copies ACCU 1 (and ACCU 2) into a typed slot, then the typed operation, then
 * a move or cast back into ACCU 1. Debug values are read from the slots at set points between
 * these statements and passed to the Calc and Display helpers for RLO, operand value and status
 * bits. Types[0] always carries the type of operand 0, the destination, and Types[1] that of the
 * source.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Compiler = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        /// <summary>
        /// Two-operand REAL operation: copies ACCU 1 and ACCU 2 into REAL slots, combines them into
        /// a third slot and writes the result back to ACCU 1. The combining statement is created
        /// without a PlusOperator, unlike the MOVE steps around it.
        /// </summary>
        private Sequence S135(IAwlStatement Statement)
        {
            // Added first, ahead of every Plus statement this method creates.
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement P80 = null;
            // All slots and accumulator idents are fetched before any statement is built. VIT149
            // will receive the ACCU 1 bits.
            Ident.INativeIdent VIT149 = GetLocalSlot(Location.Real);
            Ident.INativeIdent VIT150 = GetACCU(1);

            IPlusStatement P81 = null;
            Ident.INativeIdent VIT151 = GetLocalSlot(Location.Real);
            Ident.INativeIdent VIT152 = GetACCU(2);

            IPlusStatement P82 = null;
            Ident.INativeIdent VIT153 = GetLocalSlot(Location.Real);

            IPlusStatement P83 = null;

            // The copies are DWORD MOVEs, not CONVERTs, so the accumulator bits reach the REAL
            // slots unchanged.
            P80 = NewPlusStatement(Statement, PlusOperator.MOVE);
            P80.Types[0] = TypeClass.DWORD;
            P80.SetOperand(0, 0, VIT149);
            P80.SetOperand(1, 0, VIT150);
            P81 = NewPlusStatement(Statement, PlusOperator.MOVE);
            P81.Types[0] = TypeClass.DWORD;
            P81.SetOperand(0, 0, VIT151);
            P81.SetOperand(1, 0, VIT152);
            P82 = NewPlusStatement(Statement);
            P82.STW = true;
            P82.Types[0] = TypeClass.REAL;
            P82.SetOperand(0, 0, VIT153);
            // The ACCU 2 copy is the first source and the ACCU 1 copy the second. For a
            // non-commutative operator the result is ACCU 2 combined with ACCU 1, and swapping
            // these two operands changes it.
            P82.SetOperand(1, 0, VIT151);
            P82.SetOperand(2, 0, VIT149);
            // Read after P82 and before P83, so VD61 is the REAL result in the slot. It feeds both
            // CalcStw and the operand display.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD61 = DebugInfo.Read(VIT153, TypeClass.REAL);
            P83 = NewPlusStatement(Statement, PlusOperator.MOVE);
            P83.Types[0] = TypeClass.DWORD;
            // Only ACCU 1 receives the result. No statement in this method writes ACCU 2.
            P83.SetOperand(0, 0, VIT150);
            P83.SetOperand(1, 0, VIT153);

            // CalcStw derives the status word from the result alone. DisplayStw then shows OS, OV,
            // A0 and A1 from it.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD62 = CalcStw(Statement, new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue[]{VD61});
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, VD61, TypeClass.REAL);
            DisplayStw(Statement, EXTRA_INFO, VD62, new string[]{"OS","OV","A0","A1"});
            // Returns itself as the Sequence value, as every method in this file does.
            return S135;
        }

        /// <summary>
        /// One-operand REAL operation done in place on a copy of ACCU 1. Unlike S137 it sets no STW
        /// flag and shows no status bits, only RLO and the REAL value.
        /// </summary>
        private Sequence S136(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement P84 = null;
            Ident.INativeIdent VIT154 = GetLocalSlot(Location.Real);
            Ident.INativeIdent VIT155 = GetACCU(1);

            IPlusStatement P85 = null;
            IPlusStatement P86 = null;

            P84 = NewPlusStatement(Statement, PlusOperator.MOVE);
            P84.Types[0] = TypeClass.DWORD;
            P84.SetOperand(0, 0, VIT154);
            P84.SetOperand(1, 0, VIT155);
            P85 = NewPlusStatement(Statement);
            P85.Types[0] = TypeClass.REAL;
            // Operand 0 and operand 1 are the same slot, so the result overwrites the input, and
            // VD63, read afterwards, sees only the result.
            P85.SetOperand(0, 0, VIT154);
            P85.SetOperand(1, 0, VIT154);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD63 = DebugInfo.Read(VIT154, TypeClass.REAL);
            P86 = NewPlusStatement(Statement, PlusOperator.MOVE);
            P86.Types[0] = TypeClass.DWORD;
            P86.SetOperand(0, 0, VIT155);
            P86.SetOperand(1, 0, VIT154);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, VD63, TypeClass.REAL);
            return S136;
        }

        /// <summary>
        /// Same path as S136, except that P88.STW is set and the status bits OS, OV, A0 and A1 are
        /// derived from the result VD64.
        /// </summary>
        private Sequence S137(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement P87 = null;
            Ident.INativeIdent VIT156 = GetLocalSlot(Location.Real);
            Ident.INativeIdent VIT157 = GetACCU(1);

            IPlusStatement P88 = null;
            IPlusStatement P89 = null;

            P87 = NewPlusStatement(Statement, PlusOperator.MOVE);
            P87.Types[0] = TypeClass.DWORD;
            P87.SetOperand(0, 0, VIT156);
            P87.SetOperand(1, 0, VIT157);
            P88 = NewPlusStatement(Statement);
            // In this file STW is set only on statements whose status bits the method later shows
            // with DisplayStw. S136, S138 and S143 have neither.
            P88.STW = true;
            P88.Types[0] = TypeClass.REAL;
            P88.SetOperand(0, 0, VIT156);
            P88.SetOperand(1, 0, VIT156);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD64 = DebugInfo.Read(VIT156, TypeClass.REAL);
            P89 = NewPlusStatement(Statement, PlusOperator.MOVE);
            P89.Types[0] = TypeClass.DWORD;
            P89.SetOperand(0, 0, VIT157);
            P89.SetOperand(1, 0, VIT156);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD65 = CalcStw(Statement, new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue[]{VD64});
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, VD64, TypeClass.REAL);
            DisplayStw(Statement, EXTRA_INFO, VD65, new string[]{"OS","OV","A0","A1"});
            return S137;
        }

        /// <summary>
        /// Converts ACCU 1 from DINT to REAL in a REAL slot and moves the bits back as a DWORD. No
        /// status bits are shown.
        /// </summary>
        private Sequence S138(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement P90 = null;
            Ident.INativeIdent VIT158 = GetLocalSlot(Location.Real);
            Ident.INativeIdent VIT159 = GetACCU(1);

            IPlusStatement P91 = null;

            // Unlike the DWORD MOVE used by the REAL operations, CONVERT changes the
            // representation: a DINT 5 in ACCU 1 becomes REAL 5.0 in VIT158.
            P90 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            P90.Types[0] = TypeClass.REAL;
            P90.Types[1] = TypeClass.DINT;
            P90.SetOperand(0, 0, VIT158);
            P90.SetOperand(1, 0, VIT159);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD66 = DebugInfo.Read(VIT158, TypeClass.REAL);
            P91 = NewPlusStatement(Statement, PlusOperator.MOVE);
            P91.Types[0] = TypeClass.DWORD;
            P91.SetOperand(0, 0, VIT159);
            P91.SetOperand(1, 0, VIT158);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, VD66, TypeClass.REAL);
            return S138;
        }

        /// <summary>
        /// Converts INT to BCD16 on a word taken from ACCU 1. A CAST narrows the DWORD into a WORD
        /// slot, the conversion runs in place in that slot, and a second CAST widens the result
        /// back into ACCU 1.
        /// </summary>
        private Sequence S139(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement P92 = null;
            Ident.INativeIdent VIT160 = GetLocalSlot(Location.Word);
            Ident.INativeIdent VIT161 = GetACCU(1);

            IPlusStatement P93 = null;
            IPlusStatement P94 = null;

            P92 = NewPlusStatement(Statement, PlusOperator.CAST);
            P92.Types[0] = TypeClass.WORD;
            P92.Types[1] = TypeClass.DWORD;
            P92.SetOperand(0, 0, VIT160);
            P92.SetOperand(1, 0, VIT161);
            // Read between the CAST and the in-place CONVERT, so VD67 is the INT input. Reading it
            // after P93 would give the BCD16 result instead, because P93 overwrites the same slot.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD67 = DebugInfo.Read(VIT160, TypeClass.INT);
            P93 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            P93.STW = true;
            P93.Types[0] = TypeClass.BCD16;
            P93.Types[1] = TypeClass.INT;
            P93.SetOperand(0, 0, VIT160);
            P93.SetOperand(1, 0, VIT160);
            // The same slot after P93, read as BCD16. This is the value the operand display shows.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD68 = DebugInfo.Read(VIT160, TypeClass.BCD16);
            P94 = NewPlusStatement(Statement, PlusOperator.CAST);
            P94.Types[0] = TypeClass.DWORD;
            P94.Types[1] = TypeClass.WORD;
            P94.SetOperand(0, 0, VIT161);
            P94.SetOperand(1, 0, VIT160);

            // Status bits come from the INT input VD67, not from the result as in the REAL
            // operations. Only OS and OV are shown.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD69 = CalcITB(new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue[]{VD67});
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, VD68, TypeClass.BCD16);
            DisplayStw(Statement, EXTRA_INFO, VD69, new string[]{"OS","OV"});
            return S139;
        }

        /// <summary>
        /// Converts ACCU 1 from DINT to BCD32 into a separate DWORD slot and moves the result back.
        /// Both types fit the DWORD accumulator, so no CAST comes before the conversion.
        /// </summary>
        private Sequence S140(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            Ident.INativeIdent VIT162 = GetACCU(1);
            IPlusStatement P95 = null;
            Ident.INativeIdent VIT163 = GetLocalSlot(Location.DWord);

            IPlusStatement P96 = null;

            // Read before P96 overwrites ACCU 1, so VD70 still holds the DINT input that CalcDTB
            // needs.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD70 = DebugInfo.Read(VIT162, TypeClass.DINT);
            P95 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            P95.STW = true;
            P95.Types[0] = TypeClass.BCD32;
            P95.Types[1] = TypeClass.DINT;
            P95.SetOperand(0, 0, VIT163);
            P95.SetOperand(1, 0, VIT162);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD71 = DebugInfo.Read(VIT163, TypeClass.BCD32);
            P96 = NewPlusStatement(Statement, PlusOperator.MOVE);
            P96.Types[0] = TypeClass.DWORD;
            P96.SetOperand(0, 0, VIT162);
            P96.SetOperand(1, 0, VIT163);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD72 = CalcDTB(new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue[]{VD70});
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, VD71, TypeClass.BCD32);
            DisplayStw(Statement, EXTRA_INFO, VD72, new string[]{"OS","OV"});
            return S140;
        }

        /// <summary>
        /// Converts BCD16 to INT with the same narrow, convert in place, widen pattern as S139.
        /// </summary>
        private Sequence S141(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement P97 = null;
            Ident.INativeIdent VIT164 = GetLocalSlot(Location.Word);
            Ident.INativeIdent VIT165 = GetACCU(1);

            IPlusStatement P98 = null;
            IPlusStatement P99 = null;

            P97 = NewPlusStatement(Statement, PlusOperator.CAST);
            P97.Types[0] = TypeClass.WORD;
            P97.Types[1] = TypeClass.DWORD;
            P97.SetOperand(0, 0, VIT164);
            P97.SetOperand(1, 0, VIT165);
            // Unlike S139, the input for the status bits is read from ACCU 1 itself as a DWORD,
            // not from the WORD slot. It must stay before P99, which writes ACCU 1.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD73 = DebugInfo.Read(VIT165, TypeClass.DWORD);
            P98 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            P98.STW = true;
            P98.Types[0] = TypeClass.INT;
            P98.Types[1] = TypeClass.BCD16;
            P98.SetOperand(0, 0, VIT164);
            P98.SetOperand(1, 0, VIT164);
            // VD74 is the INT result left in the slot by the in-place CONVERT.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD74 = DebugInfo.Read(VIT164, TypeClass.INT);
            P99 = NewPlusStatement(Statement, PlusOperator.CAST);
            P99.Types[0] = TypeClass.DWORD;
            P99.Types[1] = TypeClass.WORD;
            P99.SetOperand(0, 0, VIT165);
            P99.SetOperand(1, 0, VIT164);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD75 = CalcBTI(new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue[]{VD73});
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, VD74, TypeClass.INT);
            DisplayStw(Statement, EXTRA_INFO, VD75, new string[]{"OS","OV"});
            return S141;
        }

        /// <summary>
        /// Converts BCD32 to DINT directly in ACCU 1. Destination and source are the same ident, so
        /// no slot and no move back are used.
        /// </summary>
        private Sequence S142(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            Ident.INativeIdent VIT166 = GetACCU(1);
            IPlusStatement P100 = null;

            // Read before P100 overwrites ACCU 1. Placed after the CONVERT, it would give CalcBTD
            // the DINT result instead of the BCD32 input.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD76 = DebugInfo.Read(VIT166, TypeClass.BCD32);
            P100 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            P100.STW = true;
            P100.Types[0] = TypeClass.DINT;
            P100.Types[1] = TypeClass.BCD32;
            P100.SetOperand(0, 0, VIT166);
            P100.SetOperand(1, 0, VIT166);
            // Reading the same ident after the conversion gives the DINT result for the operand
            // display.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD77 = DebugInfo.Read(VIT166, TypeClass.DINT);

            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD78 = CalcBTD(new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue[]{VD76});
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, VD77, TypeClass.DINT);
            DisplayStw(Statement, EXTRA_INFO, VD78, new string[]{"OS","OV"});
            return S142;
        }

        /// <summary>
        /// Widens the INT in ACCU 1 to DINT. A CAST copies it into a WORD slot, and the CONVERT
        /// writes the DINT result straight into ACCU 1, so no final move is needed. No status bits
        /// are shown.
        /// </summary>
        private Sequence S143(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement P101 = null;
            Ident.INativeIdent VIT167 = GetLocalSlot(Location.Word);
            Ident.INativeIdent VIT168 = GetACCU(1);

            IPlusStatement P102 = null;

            P101 = NewPlusStatement(Statement, PlusOperator.CAST);
            P101.Types[0] = TypeClass.WORD;
            P101.Types[1] = TypeClass.DWORD;
            P101.SetOperand(0, 0, VIT167);
            P101.SetOperand(1, 0, VIT168);
            P102 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            P102.Types[0] = TypeClass.DINT;
            P102.Types[1] = TypeClass.INT;
            // ACCU 1 is both the CAST source and the CONVERT destination. This works because P101
            // has already copied the value into VIT167 before ACCU 1 is overwritten.
            P102.SetOperand(0, 0, VIT168);
            P102.SetOperand(1, 0, VIT167);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue VD79 = DebugInfo.Read(VIT168, TypeClass.DINT);

            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, VD79, TypeClass.DINT);
            return S143;
        }
    }
}
