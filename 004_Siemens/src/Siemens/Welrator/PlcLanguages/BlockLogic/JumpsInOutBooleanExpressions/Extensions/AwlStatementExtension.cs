/*
 * Extension predicates that sort AWL statements by operator and operands, so callers can ask
 * whether a statement is a jump, carries a label, opens or closes a bracket, or belongs to an OR
 * group. Every predicate returns false for a null statement instead of throwing. The OR checks
 * build on each other: IsORUsingOrBreakingInstruction falls back to IsORFamilyStatement, which
 * accepts whatever IsAndBeforeOrStatement accepts, so a bare O satisfies all three.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Extensions
{
    using AwlAccess = Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess;
    using AwlOperator = Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator;
    using Condition = Siemens.Welrator.PlcLanguages.PLInterface.Condition;    

    public static class AwlStatementExtension
    {
        /// <summary>
        /// True only when the statement, its Label and the label's Operand are all present; a label
        /// object without an operand still counts as no label.
        /// </summary>
        public static bool HasLabel(this IAwlStatement statement)
        {
            return statement != null && statement.Label != null && statement.Label.Operand != null;
        }

        /// <summary>
        /// Tests a range of the enum's underlying values rather than a list, so any operator whose
        /// value lies between LSP and LOOP inclusive counts as a jump; adding or reordering enum
        /// members inside that range changes the answer.
        /// </summary>
        public static bool IsJump(this IAwlStatement statement)
        {
            return statement != null &&
                   statement.Operation >= AwlOperator.LSP &&
                   statement.Operation <= AwlOperator.LOOP;
        }
        
        /// <summary>
        /// The six _B logic operators and the plain OpenRoundBracket all count; any other operator,
        /// CloseRoundBracket included, returns false.
        /// </summary>
        public static bool IsOpenBracketOperation(this IAwlStatement statement)
        {
            if (statement == null)
            {
                return false;
            }

            switch (statement.Operation)
            {
                case AwlOperator.AN_B:
                case AwlOperator.A_B:
                case AwlOperator.X_B:
                case AwlOperator.ON_B:
                case AwlOperator.O_B:
                case AwlOperator.XN_B:
                case AwlOperator.OpenRoundBracket:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Only CloseRoundBracket matches; there is a single closing form, unlike the several
        /// opening forms accepted by IsOpenBracketOperation.
        /// </summary>
        public static bool IsClosingBracketOperation(this IAwlStatement statement)
        {
            if (statement == null)
            {
                return false;
            }

            switch (statement.Operation)
            {
                case AwlOperator.CloseRoundBracket:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Matches a bare O: no operand access, no condition and no operand object. A null Operands
        /// array counts as bare, and short-circuit evaluation means the [0] index is never reached
        /// in that case. An empty array also counts as bare and is matched before [0] is read,
        /// which avoids an IndexOutOfRangeException.
        /// </summary>
        public static bool IsAndBeforeOrStatement(this IAwlStatement statement)
        {
            return statement != null &&
                    statement.Operation == AwlOperator.O &&
                    statement.OperandAccess == AwlAccess.None &&
                    statement.StatementCondition == Condition.None &&
                   (statement.Operands == null || statement.Operands.Length == 0 ||
                    statement.Operands[0] == null);
        }

        /// <summary>
        /// A bare O qualifies through IsAndBeforeOrStatement, but an O with an operand, an access
        /// or a condition does not, because O itself is absent from the switch. ON, X, XN and the
        /// _B forms of O, ON, X and XN match whatever their operands are. A and AN never qualify.
        /// </summary>
        public static bool IsORFamilyStatement(this IAwlStatement statement)
        {
            if (statement == null)
            {
                return false;
            }

            if (statement.IsAndBeforeOrStatement())
            {
                return true;
            }

            switch (statement.Operation)
            {
                case AwlOperator.ON:
                case AwlOperator.X:
                case AwlOperator.XN:
                case AwlOperator.O_B:
                case AwlOperator.ON_B:
                case AwlOperator.X_B:
                case AwlOperator.XN_B:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for the assignment, set/reset and trigger operators, the colon forms, the
        /// integer, double and real comparisons, the listed jumps and the VKE/OV/UO/BR operators,
        /// then falls back to IsORFamilyStatement, so any OR-family statement counts too. For
        /// example, a bare O reaches the fallback and returns true, while A with an operand falls
        /// through both checks and returns false.
        /// </summary>
        public static bool IsORUsingOrBreakingInstruction(this IAwlStatement statement)
        {
            if (statement == null)
            {
                return false;
            }

            switch (statement.Operation)
            {
                case AwlOperator.ASSIGN:
                case AwlOperator.SET:
                case AwlOperator.RESET:
                case AwlOperator.RISING_TRIGGER:
                case AwlOperator.FALLING_TRIGGER:
                case AwlOperator.ColonCNF:
                case AwlOperator.ColonCNG:

                case AwlOperator.CreateBR:
                case AwlOperator.CheckFR:
                case AwlOperator.MCR:

                case AwlOperator.EQ_I:
                case AwlOperator.NE_I:
                case AwlOperator.GT_I:
                case AwlOperator.LT_I:
                case AwlOperator.GE_I:
                case AwlOperator.LE_I:
                case AwlOperator.EQ_D:
                case AwlOperator.NE_D:
                case AwlOperator.GT_D:
                case AwlOperator.LT_D:
                case AwlOperator.GE_D:
                case AwlOperator.LE_D:
                case AwlOperator.EQ_R:
                case AwlOperator.NE_R:
                case AwlOperator.GT_R:
                case AwlOperator.LT_R:
                case AwlOperator.GE_R:
                case AwlOperator.LE_R:

                case AwlOperator.LSP:
                case AwlOperator.JC:
                case AwlOperator.JU:
                case AwlOperator.JO:
                case AwlOperator.JOS:
                case AwlOperator.JZ:
                case AwlOperator.JN:
                case AwlOperator.JCN:
                case AwlOperator.JCB:
                case AwlOperator.JNB:
                case AwlOperator.JBI:
                case AwlOperator.JNBI:
                case AwlOperator.JP:
                case AwlOperator.JM:
                case AwlOperator.JPZ:
                case AwlOperator.JMZ:
                case AwlOperator.JUO:

                case AwlOperator.CLR_VKE:
                case AwlOperator.SET_OV:
                case AwlOperator.SET_UO:
                case AwlOperator.SAVE_BR:
                    return true;                   
            }
            return statement.IsORFamilyStatement();
        }
    }
}
