/*
 * Each method turns one source statement into a short run of plus statements plus its debug
 * display, always in the same order. First, a break instruction is added when the statement has a
 * breakpoint. Next come the operands from GetLocalSlot, GetACCU, GetConstant or the statement's
 * first operand. Then NewPlusStatement calls have their Types and SetOperand slots filled. Last
 * come DebugInfo.Read, a status calculation through CalcStw, CalcXW or CalcXD, and DisplayRlo,
 * DisplayValue and DisplayStw. Word and byte work is staged through a local slot: a CONVERT
 * narrows an accumulator into the slot, and for words a second CONVERT widens the result back into
 * ACCU 1.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        /// <summary>
        /// Moves ACCU 1 as a DWORD into the DINT7 slot, then builds an STW statement that takes
        /// that slot as a REAL source and writes a DINT into ACCU 1. The status word comes only
        /// from the slot's REAL reading.
        /// </summary>
        private Sequence S144(IAwlStatement Statement)
        {
            // Runs before any plus statement is built, and is skipped entirely when the statement
            // carries no breakpoint.
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement statement0 = null;
            var opL0 = GetLocalSlot(Location.DINT7);
            var opAccu1 = GetACCU(1);
IPlusStatement statement1 = null;
            // Typed DWORD, so the slot receives ACCU 1's 32 bits before statement1 treats operand
            // 1 as REAL.
            statement0 = NewPlusStatement(Statement, PlusOperator.MOVE);
            statement0.Types[0] = TypeClass.DWORD;
            statement0.SetOperand(0, 0, opL0);
            statement0.SetOperand(1, 0, opAccu1);
// Read as REAL after the move, matching the type statement1 gives the slot; only this value feeds
// CalcStw.
var debugValue0 = DebugInfo.Read(opL0, TypeClass.REAL);
            statement1 = NewPlusStatement(Statement);
            // STW is set here. The XOR statements in S149 and S150 leave it unset and use CalcXW
            // or CalcXD instead of CalcStw.
            statement1.STW = true;
            // Types[0] pairs with operand 0, the DINT result in ACCU 1, and Types[1] pairs with
            // operand 1, the REAL slot.
            statement1.Types[0] = TypeClass.DINT;
            statement1.Types[1] = TypeClass.REAL;
            statement1.SetOperand(0, 0, opAccu1);
            statement1.SetOperand(1, 0, opL0);
// ACCU 1 is read as DINT for the displayed value, while the status word rests on the REAL input.
var debugValue1 = DebugInfo.Read(opAccu1, TypeClass.DINT);
var debugValue2 = CalcStw(Statement, new IDebugValue[] { debugValue0 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue1, TypeClass.DINT);
DisplayStw(Statement, EXTRA_INFO, debugValue2, new string[] { "OS", "OV", "A0", "A1" });
// The Sequence wraps this same method, so invoking it rebuilds the statements for whatever
// statement it is handed.
var sequence = new Sequence(S144);
return sequence;
}
        
        
        /// <summary>
        /// Narrows ACCU 1 into the DWORD4 slot and ACCU 2 into the DINT7 slot as WORDs. It then
        /// combines the two slots with a three-operand WORD statement and widens the first slot
        /// back into ACCU 1; ACCU 2 is only read.
        /// </summary>
        private Sequence S145(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement statement0 = null;
            var opL0 = GetLocalSlot(Location.DWORD4);
            var opAccu1 = GetACCU(1);
IPlusStatement statement2 = null;
            var opL1 = GetLocalSlot(Location.DINT7);
            var opAccu2 = GetACCU(2);
IPlusStatement statement3 = null;
IPlusStatement statement4 = null;
            statement0 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            statement0.Types[0] = TypeClass.WORD;
            statement0.Types[1] = TypeClass.DWORD;
            statement0.SetOperand(0, 0, opL0);
            statement0.SetOperand(1, 0, opAccu1);
            statement2 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            statement2.Types[0] = TypeClass.WORD;
            statement2.Types[1] = TypeClass.DWORD;
            statement2.SetOperand(0, 0, opL1);
            statement2.SetOperand(1, 0, opAccu2);
            // Operands 0 and 1 are both opL0, so the left input is also the destination; operand 2
            // is the word taken from ACCU 2.
            statement3 = NewPlusStatement(Statement);
            statement3.STW = true;
            statement3.Types[0] = TypeClass.WORD;
            statement3.SetOperand(0, 0, opL0);
            statement3.SetOperand(1, 0, opL0);
            statement3.SetOperand(2, 0, opL1);
// Read after the combining statement and before the widening one. The same WORD value is displayed
// and drives the status word.
var debugValue3 = DebugInfo.Read(opL0, TypeClass.WORD);
            // Without this step the result would stay only in the local slot and ACCU 1 would keep
            // its old contents.
            statement4 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            statement4.Types[0] = TypeClass.DWORD;
            statement4.Types[1] = TypeClass.WORD;
            statement4.SetOperand(0, 0, opAccu1);
            statement4.SetOperand(1, 0, opL0);
var debugValue6 = CalcStw(Statement, new IDebugValue[] { debugValue3 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue3, TypeClass.WORD);
// Unlike S144, OS is left out of the flag list.
DisplayStw(Statement, EXTRA_INFO, debugValue6, new string[] { "OV", "A0", "A1" });
var sequence = new Sequence(S145);
return sequence;
}
        
        
        /// <summary>
        /// Same staging as S145, but the right input is the statement's first source operand
        /// instead of ACCU 2, so one local slot is enough.
        /// </summary>
        private Sequence S146(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement statement0 = null;
            var opL0 = GetLocalSlot(Location.DWORD4);
            var opAccu1 = GetACCU(1);
IPlusStatement statement5 = null;
            // Operands[0] must exist; it is passed to the plus statement as is, with no CONVERT to
            // WORD.
            var op78 = Statement.Operands[0].Operand;
IPlusStatement statement6 = null;
            statement0 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            statement0.Types[0] = TypeClass.WORD;
            statement0.Types[1] = TypeClass.DWORD;
            statement0.SetOperand(0, 0, opL0);
            statement0.SetOperand(1, 0, opAccu1);
            statement5 = NewPlusStatement(Statement);
            statement5.STW = true;
            statement5.Types[0] = TypeClass.WORD;
            statement5.SetOperand(0, 0, opL0);
            statement5.SetOperand(1, 0, opL0);
            statement5.SetOperand(2, 0, op78);
var debugValue7 = DebugInfo.Read(opL0, TypeClass.WORD);
            statement6 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            statement6.Types[0] = TypeClass.DWORD;
            statement6.Types[1] = TypeClass.WORD;
            statement6.SetOperand(0, 0, opAccu1);
            statement6.SetOperand(1, 0, opL0);
            // Only the WORD read from the slot before widening goes to CalcStw.
            var debugValue9 = CalcStw(Statement, new IDebugValue[] { debugValue7 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue7, TypeClass.WORD);
DisplayStw(Statement, EXTRA_INFO, debugValue9, new string[] { "OV", "A0", "A1" });
var sequence = new Sequence(S146);
return sequence;
}
        
        
        /// <summary>
        /// Works on ACCU 1 and ACCU 2 directly as DWORDs, writing the result into ACCU 1 with no
        /// slot or conversion.
        /// </summary>
        private Sequence S147(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement statement0 = null;
            var opAccu1 = GetACCU(1);
            var opAccu2 = GetACCU(2);
            statement0 = NewPlusStatement(Statement);
            statement0.STW = true;
            statement0.Types[0] = TypeClass.DWORD;
            statement0.SetOperand(0, 0, opAccu1);
            statement0.SetOperand(1, 0, opAccu1);
            statement0.SetOperand(2, 0, opAccu2);
// Read after the statement, so both the display and the status word reflect the new ACCU 1.
var debugValue10 = DebugInfo.Read(opAccu1, TypeClass.DWORD);
            var debugValue11 = CalcStw(Statement, new IDebugValue[] { debugValue10 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue10, TypeClass.DWORD);
DisplayStw(Statement, EXTRA_INFO, debugValue11, new string[] { "OV", "A0", "A1" });
var sequence = new Sequence(S147);
return sequence;
}
        
        
        /// <summary>
        /// DWORD counterpart of S146: the right input is the statement's first operand and the
        /// result goes straight into ACCU 1.
        /// </summary>
        private Sequence S148(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement statement0 = null;
            var opAccu1 = GetACCU(1);
            var op81 = Statement.Operands[0].Operand;
            statement0 = NewPlusStatement(Statement);
            statement0.STW = true;
            statement0.Types[0] = TypeClass.DWORD;
            statement0.SetOperand(0, 0, opAccu1);
            statement0.SetOperand(1, 0, opAccu1);
            statement0.SetOperand(2, 0, op81);
var debugValue12 = DebugInfo.Read(opAccu1, TypeClass.DWORD);
            var debugValue13 = CalcStw(Statement, new IDebugValue[] { debugValue12 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue12, TypeClass.DWORD);
DisplayStw(Statement, EXTRA_INFO, debugValue13, new string[] { "OV", "A0", "A1" });
var sequence = new Sequence(S148);
return sequence;
}
        
        
        /// <summary>
        /// Inverts the low word of ACCU 1 by staging it in the DWORD4 slot, XORing it with 65535
        /// and widening it back.
        /// </summary>
        private Sequence S149(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement statement0 = null;
            var opL0 = GetLocalSlot(Location.DWORD4);
            // Despite its name, opAccu3 is ACCU 1.
            var opAccu3 = GetACCU(1);
IPlusStatement statement9 = null;
            // 65535 has all 16 bits set, so XOR flips each bit of the word; for example, 0x1234
            // becomes 0xEDCB.
            var opAccuD4 = GetConstant(TypeClass.DINT, 65535L);
IPlusStatement statement10 = null;
            statement0 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            statement0.Types[0] = TypeClass.WORD;
            statement0.Types[1] = TypeClass.DWORD;
            statement0.SetOperand(0, 0, opL0);
            statement0.SetOperand(1, 0, opAccu3);
            statement9 = NewPlusStatement(Statement, PlusOperator.XOR);
            statement9.Types[0] = TypeClass.WORD;
            statement9.SetOperand(0, 0, opL0);
            statement9.SetOperand(1, 0, opL0);
            statement9.SetOperand(2, 0, opAccuD4);
// The inverted word is read as INT and displayed signed, so 0xEDCB (60875) shows as 60875 - 65536
// = -4661.
var debugValue14 = DebugInfo.Read(opL0, TypeClass.INT);
            statement10 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            statement10.Types[0] = TypeClass.DWORD;
            statement10.Types[1] = TypeClass.WORD;
            statement10.SetOperand(0, 0, opAccu3);
            statement10.SetOperand(1, 0, opL0);
            // CalcXW takes only the value list, without the statement that CalcStw receives.
            var debugValue16 = CalcXW(new IDebugValue[] { debugValue14 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue14, TypeClass.INT);
DisplayStw(Statement, EXTRA_INFO, debugValue16, new string[] { "OV", "A0", "A1" });
var sequence = new Sequence(S149);
return sequence;
}
        
        
        /// <summary>
        /// Inverts all 32 bits of ACCU 1 in place with a single XOR, with no staging slot.
        /// </summary>
        private Sequence S150(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement statement0 = null;
            var opAccu1 = GetACCU(1);
            // 4294967295 is 2^32 - 1, every DWORD bit set, so XOR turns 0x0000FFFF into
            // 0xFFFF0000.
            var opAccuD2 = GetConstant(TypeClass.DINT, 4294967295L);
            statement0 = NewPlusStatement(Statement, PlusOperator.XOR);
            statement0.Types[0] = TypeClass.DWORD;
            statement0.SetOperand(0, 0, opAccu1);
            statement0.SetOperand(1, 0, opAccu1);
            statement0.SetOperand(2, 0, opAccuD2);
// Displayed as DINT, so an inverted 0 reads as -1.
var debugValue17 = DebugInfo.Read(opAccu1, TypeClass.DINT);
var debugValue18 = CalcXD(new IDebugValue[] { debugValue17 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue17, TypeClass.DINT);
DisplayStw(Statement, EXTRA_INFO, debugValue18, new string[] { "OV", "A0", "A1" });
var sequence = new Sequence(S150);
return sequence;
}
        
        
        /// <summary>
        /// Narrows ACCU 2 into the DBW3 slot as a BYTE. It then applies a three-operand DWORD
        /// statement to ACCU 1 with that byte as a USINT second input, and the result replaces ACCU
        /// 1.
        /// </summary>
        private Sequence S151(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement statement0 = null;
            var opL0 = GetLocalSlot(Location.DBW3);
            var opAccu2 = GetACCU(2);
            // opAccu3 refers to ACCU 1, not ACCU 3.
            var opAccu3 = GetACCU(1);
IPlusStatement statement12 = null;
            statement0 = NewPlusStatement(Statement, PlusOperator.CONVERT);
            statement0.Types[0] = TypeClass.BYTE;
            statement0.Types[1] = TypeClass.DWORD;
            statement0.SetOperand(0, 0, opL0);
            statement0.SetOperand(1, 0, opAccu2);
var debugValue19 = DebugInfo.Read(opAccu3, TypeClass.DWORD);
var debugValue20 = DebugInfo.Read(opL0, TypeClass.USINT);
            statement12 = NewPlusStatement(Statement);
            statement12.STW = true;
            statement12.Types[0] = TypeClass.DWORD;
            statement12.Types[1] = TypeClass.USINT;
            statement12.SetOperand(0, 0, opAccu3);
            statement12.SetOperand(1, 0, opAccu3);
            statement12.SetOperand(2, 0, opL0);
// ACCU 1 is read again after statement12, so the displayed DWORD and the second CalcStw input show
// the result.
var debugValue21 = DebugInfo.Read(opAccu3, TypeClass.DWORD);
            // Input order is the byte first, then the resulting ACCU 1 value.
            var debugValue22 = CalcStw(Statement, new IDebugValue[] { debugValue20, debugValue21 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue21, TypeClass.DWORD);
DisplayStw(Statement, EXTRA_INFO, debugValue22, new string[] { "OS", "OV", "A0", "A1" });
var sequence = new Sequence(S151);
return sequence;
}
        
        
        /// <summary>
        /// Like S151, but the byte input is the statement's first operand, and that operand's debug
        /// reading is linked to statement14.
        /// </summary>
        private Sequence S152(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            var opAccu1 = GetACCU(1);
            var op88 = Statement.Operands[0].Operand;
IPlusStatement statement14 = null;
            var debugValue22 = DebugInfo.Read(opAccu1, TypeClass.DWORD);
            // Read as USINT, matching Types[1] of statement14.
            var debugValue23 = DebugInfo.Read(op88, TypeClass.USINT);
            statement14 = NewPlusStatement(Statement);
            statement14.STW = true;
            statement14.Types[0] = TypeClass.DWORD;
            statement14.Types[1] = TypeClass.USINT;
            statement14.SetOperand(0, 0, opAccu1);
            statement14.SetOperand(1, 0, opAccu1);
            statement14.SetOperand(2, 0, op88);
            var debugValue24 = DebugInfo.Read(opAccu1, TypeClass.DWORD);
            var debugValue25 = CalcStw(Statement, new IDebugValue[] { debugValue23, debugValue24 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue24, TypeClass.DWORD);
DisplayStw(Statement, EXTRA_INFO, debugValue25, new string[] { "OS", "OV", "A0", "A1" });
// Index 2 must match the SetOperand index used for op88 above; changing one without the other
// links the reading to a different operand.
SetRealStatement(debugValue23, statement14, 2, RealStatementLinkMode.KeepReadOperandAlive);
var sequence = new Sequence(S152);
return sequence;
}
        
        
        /// <summary>
        /// Applies a two-operand DWORD statement to ACCU 1 in place with no STW flag. The constant
        /// 1 reaches CalcStw only as a USINT debug input.
        /// </summary>
        private Sequence S153(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            var opAccu1 = GetACCU(1);
            // The constant is never set as an operand of statement15; it enters only through
            // debugValue27.
            var opW89 = GetConstant(TypeClass.DINT, 1L);
IPlusStatement statement15 = null;
            var debugValue26 = DebugInfo.Read(opAccu1, TypeClass.DWORD);
            var debugValue27 = DebugInfo.Read(opW89, TypeClass.USINT);
            statement15 = NewPlusStatement(Statement);
            statement15.Types[0] = TypeClass.DWORD;
            statement15.SetOperand(0, 0, opAccu1);
            statement15.SetOperand(1, 0, opAccu1);
var debugValue28 = DebugInfo.Read(opAccu1, TypeClass.DWORD);
            // The constant comes first, then the ACCU 1 value read before the statement. S152
            // passes the value read after it instead.
            var debugValue29 = CalcStw(Statement, new IDebugValue[] { debugValue27, debugValue26 });
DisplayRlo(Statement, RLO_INFO);
DisplayValue(Statement, OPERAND_INFO, debugValue28, TypeClass.DWORD);
// Same OV, A0 and A1 flags as the other DWORD operations, without OS.
DisplayStw(Statement, EXTRA_INFO, debugValue29, new string[] { "OV", "A0", "A1" });
var sequence = new Sequence(S153);
return sequence;
}
    }
}
