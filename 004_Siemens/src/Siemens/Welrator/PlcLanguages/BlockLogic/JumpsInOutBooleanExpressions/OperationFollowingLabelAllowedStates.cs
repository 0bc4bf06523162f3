/*
 * Holds a fixed table that assigns an OperationAllowedState to AwlOperator values and answers
 * one-operator lookups against it. The table is built once by the static field initializer, when
 * the class is first used, and afterwards is only read, through GetOperationAllowedState. Every
 * entry holds one of three states: Allowed, NotAllowed or No_Influence. An operator with no entry
 * raises no error. The lookup returns the enum's default value instead, so to a caller a missing
 * operator looks the same as one whose entry holds that default. Beyond the runtime's own static
 * initialization, no call order is required.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly. Being static, it has no
    /// instances, and its only state is the single table below, shared by every caller.
    /// </summary>
    static class OperationFollowingLabelAllowedStates
    {
        /// <summary>
        /// The collection initializer calls Add for each pair, so every key must appear once. A
        /// repeated operator makes Add throw ArgumentException inside the static initializer, which
        /// surfaces as a TypeInitializationException on first use and leaves the class unusable
        /// from then on. The blank lines only group entries for reading; lookups hash the key, so
        /// entry order has no effect. readonly stops the field from being reassigned but does not
        /// freeze the contents, and nothing shown here changes them. Worked entries: JMP gives
        /// NotAllowed, LOOP gives Allowed and RET gives No_Influence.
        /// </summary>
        static readonly IDictionary<AwlOperator, OperationAllowedState> m_OperationFollowingLabelAllowedStates =
            new Dictionary<AwlOperator, OperationAllowedState>
                        {
                            {AwlOperator.UNKNOWN, OperationAllowedState.No_Influence},
                            {AwlOperator.CALL_P, OperationAllowedState.NotAllowed},
                            {AwlOperator.JMP, OperationAllowedState.NotAllowed},
                            {AwlOperator.JN, OperationAllowedState.NotAllowed},
                            {AwlOperator.JZ, OperationAllowedState.NotAllowed},
                            {AwlOperator.JC, OperationAllowedState.NotAllowed},
                            {AwlOperator.JCN, OperationAllowedState.NotAllowed},
                            {AwlOperator.LOOP, OperationAllowedState.Allowed},
                            {AwlOperator.JL, OperationAllowedState.Allowed},
                            {AwlOperator.JNB, OperationAllowedState.Allowed},
                            {AwlOperator.JOS, OperationAllowedState.Allowed},
                            {AwlOperator.JUO, OperationAllowedState.Allowed},
                            {AwlOperator.RET, OperationAllowedState.No_Influence},
                            {AwlOperator.TAK, OperationAllowedState.No_Influence},
                            {AwlOperator.PUSH, OperationAllowedState.No_Influence},
                            {AwlOperator.POP, OperationAllowedState.No_Influence},
                            {AwlOperator.ENTER, OperationAllowedState.No_Influence},
                            {AwlOperator.LEAVE, OperationAllowedState.No_Influence},

                            {AwlOperator.NO, OperationAllowedState.Allowed},
                            {AwlOperator.UC, OperationAllowedState.Allowed},
                            {AwlOperator.CC, OperationAllowedState.No_Influence},
                            {AwlOperator.UNC, OperationAllowedState.Allowed},
                            {AwlOperator.CALL, OperationAllowedState.Allowed},
                            {AwlOperator.END, OperationAllowedState.Allowed},
                            {AwlOperator.STP, OperationAllowedState.Allowed},
                            {AwlOperator.BEA, OperationAllowedState.Allowed},
                            {AwlOperator.BEB, OperationAllowedState.Allowed},
                            {AwlOperator.BLD, OperationAllowedState.Allowed},
                            {AwlOperator.NOP, OperationAllowedState.Allowed},
                            {AwlOperator.L, OperationAllowedState.Allowed},

                            {AwlOperator.CALL_SPA, OperationAllowedState.No_Influence},
                            {AwlOperator.CALL_SPU, OperationAllowedState.No_Influence},
                            {AwlOperator.T, OperationAllowedState.Allowed},
                            {AwlOperator.CLR, OperationAllowedState.Allowed},
                            {AwlOperator.SET, OperationAllowedState.Allowed},
                            {AwlOperator.NOT, OperationAllowedState.Allowed},
                            {AwlOperator.SAVE, OperationAllowedState.Allowed},
                            {AwlOperator.FN, OperationAllowedState.Allowed},
                            {AwlOperator.FP, OperationAllowedState.Allowed},
                            {AwlOperator.ADD_I, OperationAllowedState.Allowed},
                            {AwlOperator.SUB_I, OperationAllowedState.Allowed},
                            {AwlOperator.MUL_I, OperationAllowedState.Allowed},
                            {AwlOperator.DIV_I, OperationAllowedState.Allowed},
                            {AwlOperator.ADD_DI, OperationAllowedState.Allowed},
                            {AwlOperator.SUB_DI, OperationAllowedState.Allowed},
                            {AwlOperator.MUL_DI, OperationAllowedState.Allowed},
                            {AwlOperator.DIV_DI, OperationAllowedState.Allowed},
                            {AwlOperator.MOD_DI, OperationAllowedState.Allowed},
                            {AwlOperator.ADD_R, OperationAllowedState.Allowed},
                            {AwlOperator.SUB_R, OperationAllowedState.Allowed},
                            {AwlOperator.MUL_R, OperationAllowedState.Allowed},
                            {AwlOperator.DIV_R, OperationAllowedState.Allowed},

                            {AwlOperator.ENT, OperationAllowedState.No_Influence},
                            {AwlOperator.PUSH_EXT, OperationAllowedState.No_Influence},
                            {AwlOperator.POP_EXT, OperationAllowedState.No_Influence},
                            {AwlOperator.INVI, OperationAllowedState.No_Influence},
                            {AwlOperator.INVD, OperationAllowedState.No_Influence},
                            {AwlOperator.SPA, OperationAllowedState.Allowed},
                            {AwlOperator.SPL, OperationAllowedState.Allowed},
                            {AwlOperator.ABS, OperationAllowedState.Allowed},
                            {AwlOperator.SQR, OperationAllowedState.Allowed},
                            {AwlOperator.SQRT, OperationAllowedState.Allowed},
                            {AwlOperator.PAD, OperationAllowedState.No_Influence},
                            {AwlOperator.PAW, OperationAllowedState.No_Influence},
                            {AwlOperator.LAR1, OperationAllowedState.No_Influence},
                            {AwlOperator.LAR2, OperationAllowedState.No_Influence},
                            {AwlOperator.TAR1, OperationAllowedState.No_Influence},
                            {AwlOperator.TAR2, OperationAllowedState.No_Influence},
                            {AwlOperator.LARD, OperationAllowedState.No_Influence},

                            {AwlOperator.SPB, OperationAllowedState.No_Influence},
                            {AwlOperator.SPBN, OperationAllowedState.No_Influence},
                            {AwlOperator.SPBB, OperationAllowedState.No_Influence},
                            {AwlOperator.SPBNB, OperationAllowedState.No_Influence},
                            {AwlOperator.SPBI, OperationAllowedState.No_Influence},
                            {AwlOperator.SPBIN, OperationAllowedState.No_Influence},
                            {AwlOperator.SPZ, OperationAllowedState.No_Influence},
                            {AwlOperator.SPN, OperationAllowedState.No_Influence},
                            {AwlOperator.SPP, OperationAllowedState.No_Influence},
                            {AwlOperator.SPM, OperationAllowedState.No_Influence},
                            {AwlOperator.SPO, OperationAllowedState.No_Influence},
                            {AwlOperator.SPS, OperationAllowedState.No_Influence},
                            {AwlOperator.SPU, OperationAllowedState.NotAllowed},
                            {AwlOperator.SPZB, OperationAllowedState.No_Influence},
                            {AwlOperator.SPNB, OperationAllowedState.No_Influence},
                            {AwlOperator.SPPB, OperationAllowedState.No_Influence},
                            {AwlOperator.SPMB, OperationAllowedState.No_Influence},
                            {AwlOperator.SPOB, OperationAllowedState.No_Influence},
                            {AwlOperator.SPSB, OperationAllowedState.No_Influence},
                            {AwlOperator.LAR1_AR2, OperationAllowedState.NotAllowed},
                            {AwlOperator.TAR1_AR2, OperationAllowedState.NotAllowed},
                            {AwlOperator.TARD, OperationAllowedState.NotAllowed},
                            {AwlOperator.AUF, OperationAllowedState.NotAllowed},
                            {AwlOperator.AUFI, OperationAllowedState.NotAllowed},
                            {AwlOperator.AUG, OperationAllowedState.NotAllowed},

                            {AwlOperator.STAUS, OperationAllowedState.No_Influence},
                            {AwlOperator.STBRC, OperationAllowedState.No_Influence},
                            {AwlOperator.STAMISTAT, OperationAllowedState.No_Influence},
                            {AwlOperator.STOPIO, OperationAllowedState.No_Influence},
                            {AwlOperator.STCWPT, OperationAllowedState.No_Influence},
                            {AwlOperator.STCLPT, OperationAllowedState.No_Influence},
                            {AwlOperator.STWRB, OperationAllowedState.No_Influence},
                            {AwlOperator.STRRB, OperationAllowedState.No_Influence},
                            {AwlOperator.PAR, OperationAllowedState.No_Influence},
                            {AwlOperator.STTDG, OperationAllowedState.No_Influence},
                            {AwlOperator.STTMR, OperationAllowedState.No_Influence},
                            {AwlOperator.STEAD, OperationAllowedState.No_Influence},
                            {AwlOperator.STCAD, OperationAllowedState.No_Influence},
                            {AwlOperator.STSPNR, OperationAllowedState.No_Influence},
                            {AwlOperator.STDISP, OperationAllowedState.No_Influence},
                            {AwlOperator.STRSTI, OperationAllowedState.No_Influence},
                            {AwlOperator.STWMCR, OperationAllowedState.No_Influence},
                            {AwlOperator.STBZA, OperationAllowedState.No_Influence},
                            {AwlOperator.STAEIP, OperationAllowedState.No_Influence},
                            {AwlOperator.STTBR, OperationAllowedState.No_Influence},
                            {AwlOperator.STSLBT, OperationAllowedState.No_Influence},
                            {AwlOperator.STTDKZ, OperationAllowedState.No_Influence},
                            {AwlOperator.STTPER, OperationAllowedState.No_Influence},

                            {AwlOperator.STDBNO, OperationAllowedState.No_Influence},
                            {AwlOperator.STDBZU, OperationAllowedState.No_Influence},
                            {AwlOperator.STDIIR, OperationAllowedState.No_Influence},
                            {AwlOperator.STDIEC, OperationAllowedState.No_Influence},
                            {AwlOperator.STDIDBG, OperationAllowedState.No_Influence},
                            {AwlOperator.STPBZ, OperationAllowedState.No_Influence},
                            {AwlOperator.STTNP, OperationAllowedState.No_Influence},
                            {AwlOperator.STDZINDEX, OperationAllowedState.No_Influence},
                            {AwlOperator.STCTRL, OperationAllowedState.No_Influence},
                            {AwlOperator.STTIME, OperationAllowedState.No_Influence},
                            {AwlOperator.STTIMELOC, OperationAllowedState.No_Influence},
                            {AwlOperator.STTOS, OperationAllowedState.No_Influence},
                            {AwlOperator.STEADLOC, OperationAllowedState.No_Influence},
                            {AwlOperator.STCADLOC, OperationAllowedState.No_Influence},
                            {AwlOperator.STWMCRLOC, OperationAllowedState.No_Influence},
                            {AwlOperator.STCSI, OperationAllowedState.No_Influence},
                            {AwlOperator.STUMASK, OperationAllowedState.No_Influence},
                            {AwlOperator.STCLK, OperationAllowedState.No_Influence},
                            {AwlOperator.STOVL, OperationAllowedState.No_Influence},
                            {AwlOperator.STOVRT, OperationAllowedState.No_Influence},
                            {AwlOperator.STLVL, OperationAllowedState.No_Influence},
                            {AwlOperator.STSLT, OperationAllowedState.No_Influence},
                            {AwlOperator.STTNR, OperationAllowedState.No_Influence},
                            {AwlOperator.STTALARM, OperationAllowedState.No_Influence},
                            {AwlOperator.STTLG, OperationAllowedState.No_Influence},
                            {AwlOperator.STCYCL, OperationAllowedState.No_Influence},
                            {AwlOperator.STPRIO, OperationAllowedState.No_Influence},
                            {AwlOperator.STEVNT, OperationAllowedState.No_Influence},
                            {AwlOperator.STDIAG, OperationAllowedState.No_Influence},
                            {AwlOperator.STMODE, OperationAllowedState.No_Influence},
                            {AwlOperator.STERR, OperationAllowedState.No_Influence},

                            {AwlOperator.LV, OperationAllowedState.Allowed},
                            {AwlOperator.TV, OperationAllowedState.No_Influence},

                            {AwlOperator.L_STW, OperationAllowedState.Allowed},
                            {AwlOperator.T_STW, OperationAllowedState.Allowed},
                            {AwlOperator.T_STW0, OperationAllowedState.Allowed},

                            {AwlOperator.CALL_CDB, OperationAllowedState.No_Influence},
                            {AwlOperator.CALL_CDB2, OperationAllowedState.No_Influence},
                            {AwlOperator.CALL_CDB3, OperationAllowedState.Allowed},
                            {AwlOperator.CALL_FB, OperationAllowedState.No_Influence},
                            {AwlOperator.CALL_FC, OperationAllowedState.No_Influence},
                            {AwlOperator.CALL_SFB, OperationAllowedState.No_Influence},
                            {AwlOperator.CALL_SFC, OperationAllowedState.No_Influence},
                            {AwlOperator.CALL_MULTI, OperationAllowedState.No_Influence},
                            {AwlOperator.UC_FB, OperationAllowedState.No_Influence},
                            {AwlOperator.UC_FC, OperationAllowedState.No_Influence},
                            {AwlOperator.CC_FB, OperationAllowedState.No_Influence},
                            {AwlOperator.CC_FC, OperationAllowedState.No_Influence},
                            {AwlOperator.MCRA, OperationAllowedState.No_Influence},
                            {AwlOperator.MCRD, OperationAllowedState.No_Influence},
                            {AwlOperator.MCR_OPEN, OperationAllowedState.No_Influence},
                            {AwlOperator.MCR_CLOSE, OperationAllowedState.No_Influence},
                            {AwlOperator.CAW, OperationAllowedState.No_Influence},
                            {AwlOperator.CAD, OperationAllowedState.No_Influence},
                            {AwlOperator.NEGI, OperationAllowedState.No_Influence},
                            {AwlOperator.OPN, OperationAllowedState.No_Influence},
                            {AwlOperator.OPND, OperationAllowedState.No_Influence},
                            {AwlOperator.OPNI, OperationAllowedState.Allowed}
                        };

        /// <summary>
        /// Returns the table's state for one operator through a single hash lookup, with no
        /// fallback logic of its own. An operator that is not a key causes no error and yields the
        /// default. UNKNOWN has an explicit entry, so it returns No_Influence whatever the enum's
        /// default is.
        /// </summary>
        public static OperationAllowedState GetOperationAllowedState(AwlOperator operation)
        {
            // Left unassigned on purpose. The out parameter of TryGetValue guarantees the compiler
            // that it is set before the return, whether or not the key is found.
            OperationAllowedState operationAllowedState;
            // The bool result is discarded, so the found and not-found cases both fall through to
            // the same return. On a miss, TryGetValue writes default(OperationAllowedState), the
            // value whose underlying number is zero, into the local rather than leaving it
            // untouched. Callers that must tell an absent operator apart from a listed one cannot
            // do so through this method.
            m_OperationFollowingLabelAllowedStates.TryGetValue(operation, out operationAllowedState);
            // Traced results: JC returns NotAllowed, JL returns Allowed, TAK returns No_Influence,
            // and T_STW0 returns Allowed. An AwlOperator value that was never added to the table
            // returns the default written by TryGetValue.
            return operationAllowedState;
        }
    }
}
