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
        /// Maps one statement-list statement to its target operation code. The result depends on
        /// the operator, then on the operand range, then on the condition or operand width, and for
        /// some operators on the IsNfl flag. Any operator without its own case returns PlusOperator
        /// 0. Callers therefore get 0 both for unmapped operators and for mapped combinations that
        /// have no code, and cannot tell the two apart.
        /// </summary>
        private Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator GetPlusOperation(IAwlStatement Statement)
        {
            // This flag is computed once for every statement, but only operators 1 to 6 read it.
            // All other branches return the same code whatever IsNfl reports.
            bool flag = IsNfl(Statement);
            AwlOperator operation = Statement.Operation;
            switch (operation)
            {
                case (AwlOperator)239:
                case (AwlOperator)240:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)1;
                // Operators 1 to 6 follow one pattern, checked in this order: range 8, then range
                // 9, then a condition from 3 to 16, then the plain code. Each step picks the
                // negated-form code when the flag is set. Because range is checked first, a
                // conditional statement on range 8 or 9 gets the range code and its condition is
                // not considered here.
                case (AwlOperator)1:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range1 = Statement.Range;
                        // The non-negated codes repeat in pairs. Operators 1, 3 and 5 share 115,
                        // 132, 248 and 2. Operators 2, 4 and 6 share 116, 133, 248 and 3. Only the
                        // negated-form codes differ per operator. For example, range 8 gives 117,
                        // 119 and 121 for operators 1, 3 and 5 when flagged, and 115 for all three
                        // when not.
                        if (range1 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)117 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)115;
                        if (range1 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)134 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)132;
                        Condition condition = Statement.StatementCondition;
                        // The bounds are inclusive, so conditions 3 and 16 both take this branch,
                        // while 2 and 17 fall through to the plain code. All six operators return
                        // 248 here when not negated. When negated, operators 1 and 2 return 249,
                        // operators 3 and 4 return 250, and operators 5 and 6 return 251.
                        if (condition >= (Condition)3 && condition <= (Condition)16)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)249 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)4 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)2;
                    }
                // Same order as operator 1. Only the non-negated codes differ (116, 133, 3), and
                // the conditional codes match operator 1.
                case (AwlOperator)2:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range2 = Statement.Range;
                        if (range2 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)118 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)116;
                        if (range2 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)135 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)133;
                        Condition condition = Statement.StatementCondition;
                        if (condition >= (Condition)3 && condition <= (Condition)16)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)249 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)5 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)3;
                    }
                // Non-negated results equal operator 1's. Only the negated codes (119, 136, 250,
                // 6) set it apart.
                case (AwlOperator)3:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range3 = Statement.Range;
                        if (range3 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)119 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)115;
                        if (range3 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)136 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)132;
                        Condition condition = Statement.StatementCondition;
                        if (condition >= (Condition)3 && condition <= (Condition)16)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)250 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)6 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)2;
                    }
                // Non-negated results equal operator 2's. The negated codes are 120, 137, 250 and
                // 7.
                case (AwlOperator)4:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range4 = Statement.Range;
                        if (range4 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)120 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)116;
                        if (range4 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)137 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)133;
                        Condition condition = Statement.StatementCondition;
                        if (condition >= (Condition)3 && condition <= (Condition)16)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)250 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)7 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)3;
                    }
                // Non-negated results equal operator 1's. The negated codes are 121, 138, 251 and
                // 8.
                case (AwlOperator)5:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range5 = Statement.Range;
                        if (range5 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)121 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)115;
                        if (range5 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)138 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)132;
                        Condition condition = Statement.StatementCondition;
                        if (condition >= (Condition)3 && condition <= (Condition)16)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)251 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)8 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)2;
                    }
                // Non-negated results equal operator 2's. The negated codes are 122, 139, 251 and
                // 9.
                case (AwlOperator)6:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range6 = Statement.Range;
                        if (range6 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)122 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)116;
                        if (range6 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)139 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)133;
                        Condition condition = Statement.StatementCondition;
                        if (condition >= (Condition)3 && condition <= (Condition)16)
                            return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)251 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)248;
                        return flag ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)9 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)3;
                    }
                // Unlike operators 1 to 6, this ignores the flag and the condition, and range 8
                // gets no code of its own. Only range 9 differs: 142 for range 9, 19 for every
                // other range, including 8.
                case (AwlOperator)7:
                    {
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range7 = Statement.Range;
                        return range7 == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9 ? (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)142 : (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)19;
                    }
                // This ignores the flag and the condition. Range 8 gives 128, range 9 gives 143,
                // and any other range gives 20.
                case (AwlOperator)8:
                    switch (Statement.Range)
                    {
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)128;
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)143;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)20;
                    }
                // Operators 9 and 237 produce the same code, 15.
                case (AwlOperator)9:
                case (AwlOperator)237:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)15;
                case (AwlOperator)11:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)24;
                case (AwlOperator)12:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)25;
                case (AwlOperator)232:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)10;
                case (AwlOperator)231:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)11;
                case (AwlOperator)233:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)13;
                case (AwlOperator)16:
                    // Range is tested before width, so a range 8 or 9 operand gets 131 or 146
                    // whatever its width.
                    if (Statement.Range == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8)
                        return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)131;
                    if (Statement.Range == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9)
                        return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)146;
                    // Widths 2 and 3 give 241, and widths 4 and 8 give 44. Any other width,
                    // including those not listed between them, falls to 0.
                    switch (Statement.Width)
                    {
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)2:
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)3:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)241;
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)4:
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)8:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                    }
                // This has no range check, so every range is decided by width alone. Widths 4 and
                // 8 return 44, the same code as operator 16 gives for those widths.
                case (AwlOperator)17:
                    switch (Statement.Width)
                    {
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)2:
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)3:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)52;
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)4:
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth)8:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                    }
                // Fourteen operators collapse to 44. The code alone cannot tell them apart, so any
                // later step that needs to distinguish them must use the statement itself.
                case (AwlOperator)18:
                case (AwlOperator)19:
                case (AwlOperator)20:
                case (AwlOperator)21:
                case (AwlOperator)207:
                case (AwlOperator)208:
                case (AwlOperator)228:
                case (AwlOperator)229:
                case (AwlOperator)230:
                case (AwlOperator)245:
                case (AwlOperator)246:
                case (AwlOperator)247:
                case (AwlOperator)248:
                case (AwlOperator)249:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44;
                case (AwlOperator)205:
                case (AwlOperator)206:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)56;
                case (AwlOperator)227:
                case (AwlOperator)250:
                case (AwlOperator)251:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)57;
                case (AwlOperator)221:
                case (AwlOperator)222:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)99;
                case (AwlOperator)219:
                case (AwlOperator)220:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)100;
                // Operators 143 and 144 map to 168, the same code as the group of operators 131,
                // 145, 210, 214 and 223 further down.
                case (AwlOperator)143:
                case (AwlOperator)144:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)168;
                // Only ranges 8 and 9 have a code. Any other range returns 0, the same as an
                // unmapped operator.
                case (AwlOperator)42:
                    switch (Statement.Range)
                    {
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)130;
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)145;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                    }
                // As with operator 42, only ranges 8 and 9 have a code, and any other range
                // returns 0.
                case (AwlOperator)41:
                    switch (Statement.Range)
                    {
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)8:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)129;
                        case (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)9:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)144;
                        default:
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                    }
                case (AwlOperator)46:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)123;
                case (AwlOperator)39:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)124;
                case (AwlOperator)45:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)125;
                case (AwlOperator)44:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)126;
                case (AwlOperator)43:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)127;
                case (AwlOperator)60:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)140;
                case (AwlOperator)59:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)141;
                // These five operators share 168 with operators 143 and 144 above.
                case (AwlOperator)131:
                case (AwlOperator)145:
                case (AwlOperator)210:
                case (AwlOperator)214:
                case (AwlOperator)223:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)168;
                case (AwlOperator)146:
                case (AwlOperator)211:
                case (AwlOperator)215:
                case (AwlOperator)224:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)169;
                case (AwlOperator)177:
                case (AwlOperator)212:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)244;
                // Operators 179, 216 and 225 share 170, and operators 217 and 226 just below share
                // 171.
                case (AwlOperator)179:
                case (AwlOperator)216:
                case (AwlOperator)225:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)170;
                case (AwlOperator)213:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)242;
                case (AwlOperator)217:
                case (AwlOperator)226:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)171;
                case (AwlOperator)180:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)176;
                case (AwlOperator)218:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)172;
                case (AwlOperator)181:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)175;
                case (AwlOperator)182:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)183;
                case (AwlOperator)183:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)184;
                case (AwlOperator)184:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)185;
                case (AwlOperator)185:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)186;
                case (AwlOperator)186:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)187;
                case (AwlOperator)188:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)188;
                case (AwlOperator)190:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)189;
                case (AwlOperator)187:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)190;
                case (AwlOperator)189:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)191;
                case (AwlOperator)191:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)192;
                // Six operators, including the non-adjacent 204, collapse to 193.
                case (AwlOperator)194:
                case (AwlOperator)195:
                case (AwlOperator)196:
                case (AwlOperator)197:
                case (AwlOperator)198:
                case (AwlOperator)204:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)193;
                case (AwlOperator)200:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)194;
                case (AwlOperator)202:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)195;
                case (AwlOperator)201:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)196;
                case (AwlOperator)203:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)197;
                case (AwlOperator)147:
                case (AwlOperator)150:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)199;
                case (AwlOperator)148:
                case (AwlOperator)151:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)200;
                // Operators 176 and 178 share 201 with operators 149 and 152.
                case (AwlOperator)149:
                case (AwlOperator)152:
                case (AwlOperator)176:
                case (AwlOperator)178:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)201;
                case (AwlOperator)140:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)202;
                case (AwlOperator)141:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)204;
                case (AwlOperator)192:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)206;
                case (AwlOperator)193:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)207;
                case (AwlOperator)134:
                case (AwlOperator)135:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)208;
                case (AwlOperator)136:
                case (AwlOperator)137:
                case (AwlOperator)138:
                case (AwlOperator)139:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)210;
                // Every operator from 88 to 105 inclusive maps to 221. An operator inserted into
                // this numeric span is not covered unless its case is added.
                case (AwlOperator)88:
                case (AwlOperator)89:
                case (AwlOperator)90:
                case (AwlOperator)91:
                case (AwlOperator)92:
                case (AwlOperator)93:
                case (AwlOperator)94:
                case (AwlOperator)95:
                case (AwlOperator)96:
                case (AwlOperator)97:
                case (AwlOperator)98:
                case (AwlOperator)99:
                case (AwlOperator)100:
                case (AwlOperator)101:
                case (AwlOperator)102:
                case (AwlOperator)103:
                case (AwlOperator)104:
                case (AwlOperator)105:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)221;
                case (AwlOperator)209:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)252;
                case (AwlOperator)236:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)253;
                // Every operator from 112 to 127 inclusive maps to 255. Operators 128 and 129,
                // right after the span, have their own codes.
                case (AwlOperator)112:
                case (AwlOperator)113:
                case (AwlOperator)114:
                case (AwlOperator)115:
                case (AwlOperator)116:
                case (AwlOperator)117:
                case (AwlOperator)118:
                case (AwlOperator)119:
                case (AwlOperator)120:
                case (AwlOperator)121:
                case (AwlOperator)122:
                case (AwlOperator)123:
                case (AwlOperator)124:
                case (AwlOperator)125:
                case (AwlOperator)126:
                case (AwlOperator)127:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)255;
                case (AwlOperator)129:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)257;
                case (AwlOperator)128:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)258;
                case (AwlOperator)64:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)266;
                case (AwlOperator)65:
                case (AwlOperator)66:
                    // The first operand is read only when the range is 13, so other ranges never
                    // touch Operands. With range 13, the statement must have at least one operand,
                    // or indexing it fails before any code is returned.
                    if (Statement.Range == (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange)13)
                    {
                        // The three tests are joined by ||, so the first one that matches decides
                        // and the later ones are not evaluated. The type checks look only at the
                        // first operand. When none of them match, range 13 falls through to 267,
                        // the same code as every other range.
                        if (PlusExpandUtilities.IsInterfaceParameter(Statement.Operands[0].Operand) || Statement.Operands[0].Operand is ISimpleAccess || Statement.Operands[0].Operand is INativeIndirect)
                            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)268;
                    }
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)267;
                // Operators 238 and 259 share 275.
                case (AwlOperator)238:
                case (AwlOperator)259:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)275;
                case (AwlOperator)234:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)273;
                // These return 0, the same value as the default branch. Listing them explicitly
                // does not change the result.
                case (AwlOperator)80:
                case (AwlOperator)81:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
                // Every operator not listed above, including any enum value added later, returns 0
                // rather than throwing.
                default:
                    return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)0;
            }
        }
    }
}
