/*
 * Maps one parsed statement to a PlusOperator code by switching on its operator and, for some
 * operators, then on the operand range, the operand width, the statement condition, the first
 * operand, or the flag that IsNfl returns. Each result is an integer cast to the enum. Many
 * operators share one code, so the returned value does not always identify the operator. The
 * method writes no field and keeps no state between calls, and it calls only IsNfl and
 * PlusExpandUtilities.IsInterfaceParameter. OPEN_DB, OPEN_DI and every operator without a case
 * give 0.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Program;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.DOLExternal.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.Extensions;
using Siemens.Welrator.PlcLanguages.Compiler.BlockCompilation.DOLExternal.BlockCompilation;
using Siemens.Welrator.PlcLanguages.Compiler.Utilities.DOLExternal;
using Siemens.Welrator.PlcLanguages.EditCheck.DOL.Const;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.ProDiagCommon.DOLExternal.ProDiag;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        /// <summary>
        /// Each return casts an integer to PlusOperator, which C# allows even where no enum member
        /// has that value, so the integers here must match the underlying values of PlusOperator. A
        /// result of 0 comes from deliberate cases, such as OPEN_DB or an unknown LC range, and
        /// also from the default branch, so callers cannot tell these apart by the value.
        /// </summary>
        private Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator GetPlusOperation(IAwlStatement Statement)
        {
            // flag is computed for every statement before the switch, but only the A, AN, O, ON, X
            // and XN cases read it; for every other operator it has no effect on the result.
            bool flag = IsNfl(Statement);
            // A null Statement fails no later than this read of Operation, because the interface
            // property is accessed directly.
            AwlOperator operation = Statement.Operation;
            // The outer switch looks only at Operation; range, width, condition and operands are
            // read inside the cases that need them, so for most operators those properties are
            // never used.
            switch (operation)
            {
                // NOP_0 and NOP_1 share the single code 1 and ignore the operand.
                case AwlOperator.NOP_0:
                case AwlOperator.NOP_1:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)1;
                // The six bit-logic cases all test in the same order: Timer range, then Counter
                // range, then the condition, then a plain fallback, each as a flagged/unflagged
                // pair. For A, a Timer operand gives 117 when flag is true and 115 when false, and
                // a Counter gives 134 or 132. Example: A on a Counter with flag false returns 132
                // and never looks at the condition.
                case AwlOperator.A:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range1 = Statement.Range;
                        if (range1 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)117 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)115;
                        if (range1 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)134 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)132;
                        // The condition is reached only when the range is neither Timer nor
                        // Counter, so a Timer or Counter operand always wins over any condition
                        // value.
                        Condition condition = Statement.StatementCondition;
                        // This is a comparison of enum values, so it accepts every Condition whose
                        // underlying value lies between BR and NU inclusive. Reordering or
                        // inserting Condition members changes which conditions land here. When it
                        // matches and flag is false, all six bit-logic operators return the same
                        // 248.
                        if (condition >= Condition.BR && condition <= Condition.NU)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)249 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        // The plain fallback pair for A is 4 when flagged and 2 when not; 2 is
                        // also the unflagged fallback of O and X.
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)4 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)2;
                    }
                // AN has the same layout as A, with its own flagged codes 118, 135 and 5. It
                // shares the condition pair 249/248 with A. Its unflagged codes 116, 133 and 3
                // differ from A's, and this difference is the only way AN can be told from A when
                // flag is false.
                case AwlOperator.AN:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range2 = Statement.Range;
                        if (range2 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)118 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)116;
                        if (range2 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)135 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)133;
                        Condition condition = Statement.StatementCondition;
                        if (condition >= Condition.BR && condition <= Condition.NU)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)249 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)5 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)3;
                    }
                // When flag is false, O returns exactly what A returns in each branch (115, 132,
                // 248, 2); only its flagged codes 119, 136, 250 and 6 set it apart. Example: O on
                // a Timer with flag false returns 115, the same as A on a Timer.
                case AwlOperator.O:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range3 = Statement.Range;
                        if (range3 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)119 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)115;
                        if (range3 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)136 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)132;
                        Condition condition = Statement.StatementCondition;
                        // O and ON share the flagged condition code 250, just as A and AN share
                        // 249 and X and XN share 251.
                        if (condition >= Condition.BR && condition <= Condition.NU)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)250 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)6 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)2;
                    }
                // ON relates to AN as O relates to A: its unflagged results 116, 133, 248 and 3
                // equal AN's, and its flagged results 120, 137, 250 and 7 are its own.
                case AwlOperator.ON:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range4 = Statement.Range;
                        if (range4 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)120 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)116;
                        if (range4 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)137 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)133;
                        Condition condition = Statement.StatementCondition;
                        if (condition >= Condition.BR && condition <= Condition.NU)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)250 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)7 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)3;
                    }
                // X follows the same layout with flagged codes 121, 138, 251 and 8; its unflagged
                // codes equal those of A and O.
                case AwlOperator.X:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range5 = Statement.Range;
                        if (range5 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)121 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)115;
                        if (range5 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)138 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)132;
                        Condition condition = Statement.StatementCondition;
                        if (condition >= Condition.BR && condition <= Condition.NU)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)251 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)8 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)2;
                    }
                // XN ends the group with flagged codes 122, 139, 251 and 9 and the unflagged codes
                // it shares with AN and ON. Across the six operators, the flagged plain-operand
                // codes rise by one from 4 for A to 9 for XN, and the flagged Timer and Counter
                // codes rise the same way.
                case AwlOperator.XN:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range6 = Statement.Range;
                        if (range6 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)122 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)116;
                        if (range6 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)139 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)133;
                        Condition condition = Statement.StatementCondition;
                        if (condition >= Condition.BR && condition <= Condition.NU)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)251 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)9 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)3;
                    }
                // S checks only for Counter: a Counter operand gives 142, and every other range,
                // Timer included, gives 19. Neither flag nor condition is read.
                case AwlOperator.S:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range7 = Statement.Range;
                        return range7 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)142 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)19;
                    }
                // Unlike S, R has a separate Timer code: a Timer gives 128, a Counter gives 143,
                // and every other range gives 20.
                case AwlOperator.R:
                    switch (Statement.Range)
                    {
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)128;
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)143;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)20;
                    }
                // Assign and SAVE share code 15.
                case AwlOperator.Assign:
                case AwlOperator.SAVE:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)15;
                // Rise and Fall get 24 and 25. The operators that follow, up to CLR, each map to
                // one fixed code with no regard to the operand: NEG 10, SET 11, CLR 13.
                case AwlOperator.Rise:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)24;
                case AwlOperator.Fall:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)25;
                case AwlOperator.NEG:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)10;
                case AwlOperator.SET:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)11;
                case AwlOperator.CLR:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)13;
                // L tests the range before the width, so a Timer returns 131 and a Counter returns
                // 146 whatever their width; only other ranges reach the width switch.
                case AwlOperator.L:
                    if (Statement.Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer)
                        return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)131;
                    if (Statement.Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter)
                        return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)146;
                    // Byte and Word collapse to 241, and DWord and the width with underlying value
                    // 8 collapse to 44. Any other width value falls to 0, the same as an unhandled
                    // operator.
                    switch (Statement.Width)
                    {
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Byte:
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)241;
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.DWord:
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)8:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                    }
                // T has no range checks, so a Timer or Counter operand is mapped by its width
                // alone. Byte and Word give 52, and DWord or width 8 give 44, the same code L uses
                // for those widths.
                case AwlOperator.T:
                    switch (Statement.Width)
                    {
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Byte:
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)52;
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.DWord:
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)8:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                    }
                // The address-register loads and transfers, LEAVE, PUSH, POP and ENT all share 44
                // with the DWord and width-8 forms of L and T, so a result of 44 does not tell
                // which of these produced it.
                case AwlOperator.LAR1:
                case AwlOperator.LAR2:
                case AwlOperator.TAR1:
                case AwlOperator.TAR2:
                case AwlOperator.TAR1_ACCU1:
                case AwlOperator.TAR2_ACCU1:
                case AwlOperator.LEAVE:
                case AwlOperator.PUSH:
                case AwlOperator.POP:
                case AwlOperator.ENT:
                case AwlOperator.LAR1_ACCU1:
                case AwlOperator.LAR1_AR2:
                case AwlOperator.LAR2_ACCU1:
                case AwlOperator.TAR1_AR2:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44;
                // CAW and CAD share 56, and CAC, CAR and CDB share 57.
                case AwlOperator.CAW:
                case AwlOperator.CAD:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)56;
                case AwlOperator.CAC:
                case AwlOperator.CAR:
                case AwlOperator.CDB:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)57;
                // L_DBNO and L_DINO share 99, and L_DBLG and L_DILG share 100.
                case AwlOperator.L_DBNO:
                case AwlOperator.L_DINO:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)99;
                case AwlOperator.L_DBLG:
                case AwlOperator.L_DILG:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)100;
                // ADDAR1 and ADDAR2 return 168, the same code that ADD, INC and the ADD_ forms
                // return further down.
                case AwlOperator.ADDAR1:
                case AwlOperator.ADDAR2:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)168;
                // LC has codes only for Timer (130) and Counter (145), and Free below is built the
                // same way. Any other range returns 0, the same value as an unhandled operator.
                case AwlOperator.LC:
                    switch (Statement.Range)
                    {
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)130;
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)145;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                    }
                // Free maps a Timer to 129 and a Counter to 144; in both LC and Free the Counter
                // code is exactly 15 above the Timer code.
                case AwlOperator.Free:
                    switch (Statement.Range)
                    {
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Timer:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)129;
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Counter:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)144;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                    }
                // The five operators from Pulse to OffDelay map one-to-one onto 123 through 127 in
                // the order listed, and they never look at the operand range.
                case AwlOperator.Pulse:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)123;
                case AwlOperator.Extend:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)124;
                case AwlOperator.OnDelay:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)125;
                case AwlOperator.Retentive:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)126;
                case AwlOperator.OffDelay:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)127;
                // CU and CD get 140 and 141 and also ignore the range.
                case AwlOperator.CU:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)140;
                case AwlOperator.CD:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)141;
                // ADD, INC and the ADD_I, ADD_D and ADD_R forms all share 168, so the suffix is
                // not carried in the result; DEC and the SUB_ forms likewise share 169.
                case AwlOperator.ADD:
                case AwlOperator.INC:
                case AwlOperator.ADD_I:
                case AwlOperator.ADD_D:
                case AwlOperator.ADD_R:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)168;
                case AwlOperator.DEC:
                case AwlOperator.SUB_I:
                case AwlOperator.SUB_D:
                case AwlOperator.SUB_R:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)169;
                // Multiplication is split by suffix: NEG_I and MUL_I give 244, while NEG_D, MUL_D
                // and MUL_R give 170. Division is split the same way, with 242 for DIV_I and 171
                // for DIV_D and DIV_R. NEG_R is separate at 176.
                case AwlOperator.NEG_I:
                case AwlOperator.MUL_I:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)244;
                case AwlOperator.NEG_D:
                case AwlOperator.MUL_D:
                case AwlOperator.MUL_R:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)170;
                case AwlOperator.DIV_I:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)242;
                case AwlOperator.DIV_D:
                case AwlOperator.DIV_R:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)171;
                case AwlOperator.NEG_R:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)176;
                // MOD_D and ABS_R each have their own code, 172 and 175.
                case AwlOperator.MOD_D:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)172;
                case AwlOperator.ABS_R:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)175;
                // SQRT through ATAN each get a distinct code, rising by one from 183 for SQRT to
                // 192 for ATAN in the order listed.
                case AwlOperator.SQRT:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)183;
                case AwlOperator.SQR:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)184;
                case AwlOperator.LN:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)185;
                case AwlOperator.EXP:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)186;
                case AwlOperator.SIN:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)187;
                case AwlOperator.COS:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)188;
                case AwlOperator.TAN:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)189;
                case AwlOperator.ASIN:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)190;
                case AwlOperator.ACOS:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)191;
                case AwlOperator.ATAN:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)192;
                // The six conversions BTI, ITB, BTD, DTB, DTR and ITD all share 193. RND, RND_P,
                // RND_M and TRUNC follow with distinct codes 194 to 197.
                case AwlOperator.BTI:
                case AwlOperator.ITB:
                case AwlOperator.BTD:
                case AwlOperator.DTB:
                case AwlOperator.DTR:
                case AwlOperator.ITD:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)193;
                case AwlOperator.RND:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)194;
                case AwlOperator.RND_P:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)195;
                case AwlOperator.RND_M:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)196;
                case AwlOperator.TRUNC:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)197;
                // The W and D variants of each logic operation share a code: AW and AD give 199,
                // OW and OD give 200, and XW and XD, together with INV_I and INV_D, give 201.
                case AwlOperator.AW:
                case AwlOperator.AD:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)199;
                case AwlOperator.OW:
                case AwlOperator.OD:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)200;
                case AwlOperator.XW:
                case AwlOperator.XD:
                case AwlOperator.INV_I:
                case AwlOperator.INV_D:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)201;
                // Each of the four rotate operators has its own code: RLD 202, RRD 204, RLDA 206,
                // RRDA 207.
                case AwlOperator.RLD:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)202;
                case AwlOperator.RRD:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)204;
                case AwlOperator.RLDA:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)206;
                case AwlOperator.RRDA:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)207;
                // The left shifts SLD and SLW share 208, and all four right shifts, the SRS forms
                // included, share 210.
                case AwlOperator.SLD:
                case AwlOperator.SLW:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)208;
                case AwlOperator.SRD:
                case AwlOperator.SRW:
                case AwlOperator.SRSD:
                case AwlOperator.SRSW:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)210;
                // All eighteen comparisons (LE, NE, GE, LT, GT and EQ, each with the _I, _R and _D
                // forms) return the single code 221, so neither the relation nor the suffix
                // survives in the result.
                case AwlOperator.LE_I:
                case AwlOperator.LE_R:
                case AwlOperator.LE_D:
                case AwlOperator.NE_I:
                case AwlOperator.NE_R:
                case AwlOperator.NE_D:
                case AwlOperator.GE_I:
                case AwlOperator.GE_R:
                case AwlOperator.GE_D:
                case AwlOperator.LT_I:
                case AwlOperator.LT_R:
                case AwlOperator.LT_D:
                case AwlOperator.GT_I:
                case AwlOperator.GT_R:
                case AwlOperator.GT_D:
                case AwlOperator.EQ_I:
                case AwlOperator.EQ_R:
                case AwlOperator.EQ_D:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)221;
                // L_STW and T_STW get the adjacent codes 252 and 253.
                case AwlOperator.L_STW:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)252;
                case AwlOperator.T_STW:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)253;
                // The sixteen jump operators listed here share 255, and their target and condition
                // are not reflected in the result; JL and LOOP get their own codes, 257 and 258.
                case AwlOperator.JU:
                case AwlOperator.JC:
                case AwlOperator.JO:
                case AwlOperator.JZ:
                case AwlOperator.JP:
                case AwlOperator.JM:
                case AwlOperator.JN:
                case AwlOperator.JCN:
                case AwlOperator.JCB:
                case AwlOperator.JNB:
                case AwlOperator.JBI:
                case AwlOperator.JNBI:
                case AwlOperator.JOS:
                case AwlOperator.JUN:
                case AwlOperator.JMZ:
                case AwlOperator.JPZ:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)255;
                case AwlOperator.JL:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)257;
                case AwlOperator.LOOP:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)258;
                // CALL always returns 266, with no check of range or operands.
                case AwlOperator.CALL:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)266;
                // CC and UC return 268 only when the range is FB and the first operand is an
                // interface parameter, an ISimpleAccess or an INativeIndirect. Every other case
                // falls through to 267, including an FB range whose first operand matches none of
                // these.
                case AwlOperator.CC:
                case AwlOperator.UC:
                    if (Statement.Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.FB)
                    {
                        // Operands[0] is read only for the FB range, so at this point the
                        // statement must have at least one operand. The || conditions stop at the
                        // first match, so IsInterfaceParameter runs first and the two type tests
                        // run only when it returns false.
                        if (PlusExpandUtilities.IsInterfaceParameter(Statement.Operands[0].Operand) || Statement.Operands[0].Operand is ISimpleAccess || Statement.Operands[0].Operand is INativeIndirect)
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)268;
                    }
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)267;
                // BE and BEA share 275, while BEC has its own code, 273.
                case AwlOperator.BE:
                case AwlOperator.BEA:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)275;
                case AwlOperator.BEC:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)273;
                // OPEN_DB and OPEN_DI return 0, the same value the default branch gives, so the
                // result alone does not tell them apart from an operator the switch does not list.
                case AwlOperator.OPEN_DB:
                case AwlOperator.OPEN_DI:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                // Any operator value without a case, including one outside the named AwlOperator
                // members, ends here with 0 rather than an exception.
                default:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
            }
        }
    }
}
