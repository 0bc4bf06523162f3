/*
 * Maps AWL operators to an NFLState, one of No_Influence, Write_0 or Write_1, through one static
 * lookup table that GetNFLState reads. The table is filled once, when the class is first used, and
 * is only read afterwards. Operators without an entry come back as the enum's default value.
 * Similar operators differ: among the jumps, JC, JCN, JCB, JNB, JBI and JNBI are Write_0, while
 * LSP, JU, JO, JOS, JZ, JN, JP, JM, JPZ, JMZ, JUO and LOOP are No_Influence. The opening brackets
 * are Write_0, while CloseRoundBracket is Write_1.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.NFL
{
    using AwlOperator = Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator;

    /// <summary>
    /// Being static, the table is shared by every caller rather than built per use. Plain bit logic
    /// A, AN, O, ON, X and XN maps to Write_1 alongside RISING_TRIGGER and FALLING_TRIGGER, while
    /// ASSIGN, SET and RESET map to Write_0.
    /// </summary>
    internal static class NFLStates
    {
        /// <summary>
        /// Gets its result from a single dictionary lookup keyed on the operator. An operator
        /// missing from the table does not throw: TryGetValue returns false and sets state to
        /// default(NFLState), the enum member whose underlying value is zero, and that is returned
        /// exactly as a listed value would be. Callers therefore cannot tell an unlisted operator
        /// from one mapped to that member, so an operator that needs a particular state must be
        /// added to the table rather than left to fall through.
        /// </summary>
        public static NFLState GetNFLState(AwlOperator operation)
        {
            // Left unassigned because TryGetValue always writes its out parameter before it is
            // read.
            NFLState state;
            // The found/not-found bool is discarded; for an operator absent from the table, the
            // out value is default(NFLState), and that is what reaches the return.
            m_NFLStates.TryGetValue(operation, out state);
            // The result is an enum value and never null, so callers can switch on it directly.
            // Each listed operator returns the state written next to it in the table below: for
            // example, ASSIGN yields Write_0 and A yields Write_1.
            return state;
        }

        /// <summary>
        /// Each key may appear only once. A duplicate in this collection initializer makes
        /// Dictionary.Add throw ArgumentException during static initialization, which surfaces as a
        /// TypeInitializationException on the first use of NFLStates and leaves the class unusable.
        /// The field is declared after GetNFLState, but static field initializers are guaranteed to
        /// run before the field is first read, so the lookup always sees a filled table. Among the
        /// comparisons, the typed EQ_I to LE_R forms are Write_1, and the CMP_ forms are
        /// No_Influence except CMP_G_STR and CMP_L_STR, which are Write_0.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<AwlOperator, NFLState> m_NFLStates =
            new System.Collections.Generic.Dictionary<AwlOperator, NFLState>()
            {
                { AwlOperator.NOP, NFLState.No_Influence},
                { AwlOperator.A, NFLState.Write_1},
                { AwlOperator.AN, NFLState.Write_1},
                { AwlOperator.O, NFLState.Write_1},
                { AwlOperator.ON, NFLState.Write_1},
                { AwlOperator.X, NFLState.Write_1},
                { AwlOperator.XN, NFLState.Write_1},
                { AwlOperator.ASSIGN, NFLState.Write_0},
                { AwlOperator.SET, NFLState.Write_0},
                { AwlOperator.RESET, NFLState.Write_0},
                { AwlOperator.RISING_TRIGGER, NFLState.Write_1},
                { AwlOperator.FALLING_TRIGGER, NFLState.Write_1},
                { AwlOperator.CMP_LT, NFLState.No_Influence},
                { AwlOperator.CMP_LE, NFLState.No_Influence},
                { AwlOperator.CMP_EQ, NFLState.No_Influence},
                { AwlOperator.CMP_NE, NFLState.No_Influence},
                { AwlOperator.CMP_GE, NFLState.No_Influence},
                { AwlOperator.CMP_GT, NFLState.No_Influence},
                { AwlOperator.CMP_G_STR, NFLState.Write_0},
                { AwlOperator.CMP_L_STR, NFLState.Write_0},
                { AwlOperator.CMP_NS, NFLState.No_Influence},
                { AwlOperator.ColonP, NFLState.Write_0},
                { AwlOperator.ColonCN, NFLState.Write_0},
                { AwlOperator.ColonEqual, NFLState.Write_0},
                { AwlOperator.ColonCNO, NFLState.Write_0},
                { AwlOperator.ColonCNF, NFLState.Write_0},
                { AwlOperator.ColonCNG, NFLState.Write_0},
                { AwlOperator.CreateBR, NFLState.Write_0},
                { AwlOperator.CheckFR, NFLState.Write_0},
                { AwlOperator.MCR, NFLState.Write_0},
                { AwlOperator.SET_BR, NFLState.No_Influence},
                { AwlOperator.CLR_BR, NFLState.No_Influence},

                { AwlOperator.EQ_I, NFLState.Write_1},
                { AwlOperator.NE_I, NFLState.Write_1},
                { AwlOperator.GT_I, NFLState.Write_1},
                { AwlOperator.LT_I, NFLState.Write_1},
                { AwlOperator.GE_I, NFLState.Write_1},
                { AwlOperator.LE_I, NFLState.Write_1},
                { AwlOperator.EQ_D, NFLState.Write_1},
                { AwlOperator.NE_D, NFLState.Write_1},
                { AwlOperator.GT_D, NFLState.Write_1},
                { AwlOperator.LT_D, NFLState.Write_1},
                { AwlOperator.GE_D, NFLState.Write_1},
                { AwlOperator.LE_D, NFLState.Write_1},
                { AwlOperator.EQ_R, NFLState.Write_1},
                { AwlOperator.NE_R, NFLState.Write_1},
                { AwlOperator.GT_R, NFLState.Write_1},
                { AwlOperator.LT_R, NFLState.Write_1},
                { AwlOperator.GE_R, NFLState.Write_1},
                { AwlOperator.LE_R, NFLState.Write_1},

                { AwlOperator.LSP, NFLState.No_Influence},
                { AwlOperator.JC, NFLState.Write_0},
                { AwlOperator.JU, NFLState.No_Influence},
                { AwlOperator.JO, NFLState.No_Influence},
                { AwlOperator.JOS, NFLState.No_Influence},
                { AwlOperator.JZ, NFLState.No_Influence},
                { AwlOperator.JN, NFLState.No_Influence},
                { AwlOperator.JCN, NFLState.Write_0},
                { AwlOperator.JCB, NFLState.Write_0},
                { AwlOperator.JNB, NFLState.Write_0},
                { AwlOperator.JBI, NFLState.Write_0},
                { AwlOperator.JNBI, NFLState.Write_0},
                { AwlOperator.JP, NFLState.No_Influence},
                { AwlOperator.JM, NFLState.No_Influence},
                { AwlOperator.JPZ, NFLState.No_Influence},
                { AwlOperator.JMZ, NFLState.No_Influence},
                { AwlOperator.JUO, NFLState.No_Influence},
                { AwlOperator.LOOP, NFLState.No_Influence},

                { AwlOperator.SAVE, NFLState.No_Influence},
                { AwlOperator.LOAD, NFLState.No_Influence},
                { AwlOperator.TRANSFER, NFLState.No_Influence},

                { AwlOperator.ADD_Integer, NFLState.No_Influence},
                { AwlOperator.SUB_Integer, NFLState.No_Influence},
                { AwlOperator.MUL_Integer, NFLState.No_Influence},
                { AwlOperator.DIV_Integer, NFLState.No_Influence},
                { AwlOperator.ADD_DoubleInteger, NFLState.No_Influence},
                { AwlOperator.SUB_DoubleInteger, NFLState.No_Influence},
                { AwlOperator.MUL_DoubleInteger, NFLState.No_Influence},
                { AwlOperator.DIV_DoubleInteger, NFLState.No_Influence},
                { AwlOperator.MOD_DoubleInteger, NFLState.No_Influence},
                { AwlOperator.INC, NFLState.No_Influence},
                { AwlOperator.NOT, NFLState.Write_0},
                { AwlOperator.DEC, NFLState.No_Influence},

                { AwlOperator.S_ADD_R, NFLState.No_Influence},
                { AwlOperator.S_SUB_R, NFLState.No_Influence},
                { AwlOperator.S_MUL_R, NFLState.No_Influence},
                { AwlOperator.S_DIV_R, NFLState.No_Influence},
                { AwlOperator.FLIP, NFLState.No_Influence},

                { AwlOperator.A_B, NFLState.Write_0},
                { AwlOperator.AN_B, NFLState.Write_0},
                { AwlOperator.O_B, NFLState.Write_0},
                { AwlOperator.ON_B, NFLState.Write_0},
                { AwlOperator.X_B, NFLState.Write_0},
                { AwlOperator.XN_B, NFLState.Write_0},

                { AwlOperator.SIN, NFLState.No_Influence},
                { AwlOperator.COS, NFLState.No_Influence},
                { AwlOperator.TAN, NFLState.No_Influence},
                { AwlOperator.ASIN, NFLState.No_Influence},
                { AwlOperator.ACOS, NFLState.No_Influence},
                { AwlOperator.ATAN, NFLState.No_Influence},
                { AwlOperator.EXP, NFLState.No_Influence},
                { AwlOperator.LN, NFLState.No_Influence},

                { AwlOperator.SQR, NFLState.No_Influence},
                { AwlOperator.SQRT, NFLState.No_Influence},
                { AwlOperator.POW_ExponentIsConstant, NFLState.No_Influence},

                { AwlOperator.ROUND, NFLState.No_Influence},
                { AwlOperator.ROUND_UP, NFLState.No_Influence},
                { AwlOperator.ROUND_DN, NFLState.No_Influence},
                { AwlOperator.TRUNC, NFLState.No_Influence},

                { AwlOperator.S_ADD_I, NFLState.No_Influence},
                { AwlOperator.S_SUB_I, NFLState.No_Influence},
                { AwlOperator.S_MUL_I, NFLState.No_Influence},
                { AwlOperator.S_DIV_I, NFLState.No_Influence},

                { AwlOperator.DUP_DWORD, NFLState.No_Influence},
                { AwlOperator.PUSH_DWORD, NFLState.No_Influence},
                { AwlOperator.SET_VKE, NFLState.Write_0},
                { AwlOperator.SAVE_CC0, NFLState.No_Influence},
                { AwlOperator.SAVE_CC1, NFLState.No_Influence},
                { AwlOperator.SAVE_OV, NFLState.No_Influence},
                { AwlOperator.SAVE_OS, NFLState.No_Influence},
                { AwlOperator.SAVE_ACCU_STACK_Pointers, NFLState.No_Influence},

                { AwlOperator.CheckSTACK, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_Integer, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_DoubleInteger, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_Unsigned, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_UnsignedDoub, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerP, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerStandard, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerAnyP, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerAny, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerTimerP, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerTimer, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerBlock, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerBlockP, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerBlockFC, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerBlockFB, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_PointerBlockDB, NFLState.No_Influence},
                { AwlOperator.CheckSTACK_Real, NFLState.No_Influence},

                { AwlOperator.ToBitField, NFLState.No_Influence},
                { AwlOperator.ToByteField, NFLState.No_Influence},
                { AwlOperator.ToCharField, NFLState.No_Influence},
                { AwlOperator.ToWordField, NFLState.No_Influence},
                { AwlOperator.ToDWordField, NFLState.No_Influence},
                { AwlOperator.ToDIntegerField, NFLState.No_Influence},
                { AwlOperator.ToRealField, NFLState.No_Influence},
                { AwlOperator.ToLRealField, NFLState.No_Influence},
                { AwlOperator.ToTimeField, NFLState.No_Influence},
                { AwlOperator.ToLTimeField, NFLState.No_Influence},
                { AwlOperator.CLR_VKE, NFLState.Write_0},
                { AwlOperator.ToLTODField, NFLState.No_Influence},
                { AwlOperator.SET_OV, NFLState.Write_0},
                { AwlOperator.SET_UO, NFLState.Write_0},
                { AwlOperator.CloseRoundBracket, NFLState.Write_1},
                { AwlOperator.ToTytFields, NFLState.No_Influence},
                { AwlOperator.ToRemoveOffsetsFromPointer, NFLState.No_Influence},
                { AwlOperator.SAVE_BR, NFLState.Write_0},
                { AwlOperator.ToDerefPointer, NFLState.No_Influence},
                { AwlOperator.FR, NFLState.No_Influence},
                { AwlOperator.OpenRoundBracket, NFLState.Write_0},
                { AwlOperator.ToDTField, NFLState.Write_0},

                { AwlOperator.DUP, NFLState.No_Influence},
                { AwlOperator.POP, NFLState.No_Influence},
                { AwlOperator.POP_DWORD, NFLState.No_Influence},
                { AwlOperator.ENT, NFLState.No_Influence},
                { AwlOperator.LEAVE, NFLState.No_Influence},
                { AwlOperator.PUSH, NFLState.No_Influence},
                { AwlOperator.ASSIGN_NOT, NFLState.No_Influence},
                { AwlOperator.INVERT, NFLState.No_Influence},
                { AwlOperator.S_ABS, NFLState.No_Influence},
                { AwlOperator.POW_BaseIsConstant, NFLState.No_Influence},
                { AwlOperator.ToTODField, NFLState.No_Influence},
                { AwlOperator.ToStringField, NFLState.No_Influence},
                { AwlOperator.ToWStringField, NFLState.No_Influence},
                { AwlOperator.ToDTLField, NFLState.No_Influence},
                { AwlOperator.ToDateField, NFLState.Write_0}
            };
    }
}
