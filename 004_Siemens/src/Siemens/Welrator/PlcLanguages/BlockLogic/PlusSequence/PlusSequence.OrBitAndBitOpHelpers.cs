/*
 * Helpers that track the OR-bit state on the current bracket stack while AWL statements are turned
 * into plus statements, along with a few related translation helpers. PreProcessOrBit runs before
 * a statement and PostProcessOrBit runs after it. Both read and change the ORinProgress and
 * ORinUse flags and the OR ident of m_StlBlockInformation.CurrentBracketStack. FN, FP and BLD_103
 * set ORinUse, which lets the next qualifying statement emit an INIT_BIE for the OR ident. Block
 * ends, calls, use operators and some jumps close the OR through ClearCurrentOrBit, which attaches
 * the ident's lifetime end to the last compiled statement. The remaining members track the NFL
 * flag, map AWL jump operators to plus conditions, emit labels under a limit, release idents no
 * bracket stack still references, and route A, AN and O bit operations to operand-specific
 * sequence builders.
 */
using Siemens.Automation.CommonServices.Library.Logging;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.Compile.Plus.Framework;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypesTIA.DOLExternal.Implementation.Internals;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Linq;

using static Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence.PlusBLHelper;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    /// <summary>
    /// Factory of plus statements from awl statements.
    /// </summary>
    internal partial class PlusSequence
    {
        /// <summary>
        /// Tests if a AWL operator is to be recognized as a "change or bit" operation.
        /// </summary>
        /// <param name="awlOperator">AWL operator to test.</param>
        /// <returns>true if AWL operator is 'change or bit' operation.</returns>
        private static bool IsChangeOrBit(AwlOperator awlOperator)
        {
            // Pure membership test. Every operator for which IsOnlyBreaking returns true is also
            // listed here except LOOP, so PreProcessOrBit tests IsOnlyBreaking only to exclude
            // some of these from the INIT_BIE step.
            switch (awlOperator)
            {
                case AwlOperator.NOT:
                case AwlOperator.ON:
                case AwlOperator.X:
                case AwlOperator.XN:
                case AwlOperator.A:
                case AwlOperator.AN:
                case AwlOperator.O:
                case AwlOperator.R:
                case AwlOperator.S:
                case AwlOperator.FR:
                case AwlOperator.SP:
                case AwlOperator.SE:
                case AwlOperator.SD:
                case AwlOperator.SS:
                case AwlOperator.SF:
                case AwlOperator.Increment:
                case AwlOperator.Decrement:
                case AwlOperator.UC:
                case AwlOperator.CC:
                case AwlOperator.SPMZ_I:
                case AwlOperator.SPMZ_D:
                case AwlOperator.SPMZ_R:
                case AwlOperator.SPN_I:
                case AwlOperator.SPN_D:
                case AwlOperator.SPN_R:
                case AwlOperator.SPPZ_I:
                case AwlOperator.SPPZ_D:
                case AwlOperator.SPPZ_R:
                case AwlOperator.SPM_I:
                case AwlOperator.SPM_D:
                case AwlOperator.SPM_R:
                case AwlOperator.SPP_I:
                case AwlOperator.SPP_D:
                case AwlOperator.SPP_R:
                case AwlOperator.SPZ_I:
                case AwlOperator.SPZ_D:
                case AwlOperator.SPZ_R:
                case AwlOperator.JU:
                case AwlOperator.JL:
                case AwlOperator.JO:
                case AwlOperator.JZ:
                case AwlOperator.JP:
                case AwlOperator.JM:
                case AwlOperator.JN:
                case AwlOperator.JC:
                case AwlOperator.JCN:
                case AwlOperator.JCB:
                case AwlOperator.JNB:
                case AwlOperator.JBI:
                case AwlOperator.JNBI:
                case AwlOperator.JUO:
                case AwlOperator.JMZ:
                case AwlOperator.JPZ:
                case AwlOperator.JOS:
                case AwlOperator.L_STW:
                case AwlOperator.T_STW:
                case AwlOperator.MCRA:
                case AwlOperator.MCRD:
                case AwlOperator.JMP:
                case AwlOperator.JMPN:
                case AwlOperator.BLD_102:
                case AwlOperator.NOP:
                case AwlOperator.BEU:
                case AwlOperator.BEB:
                case AwlOperator.BE:
                case AwlOperator.SPL:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tests if an Awl operator is an operator that will start if is added not to the area of text between AOB and ZOB but between BEB and ZOB.
        /// Such operators are top level jumpers.
        /// </summary>
        /// <param name="awlOperator">The awl operator.</param>
        /// <returns>true is the operator is such an operator, false otherwise.</returns>
        private static bool IsOnlyBreaking(AwlOperator awlOperator)
        {
            // PreProcessOrBit uses this set to skip emitting INIT_BIE for these operators, even
            // when an OR is in progress and in use.
            switch (awlOperator)
            {
                case AwlOperator.LOOP:
                case AwlOperator.SPMZ_I:
                case AwlOperator.SPMZ_D:
                case AwlOperator.SPMZ_R:
                case AwlOperator.SPN_I:
                case AwlOperator.SPN_D:
                case AwlOperator.SPN_R:
                case AwlOperator.SPPZ_I:
                case AwlOperator.SPPZ_D:
                case AwlOperator.SPPZ_R:
                case AwlOperator.SPM_I:
                case AwlOperator.SPM_D:
                case AwlOperator.SPM_R:
                case AwlOperator.SPP_I:
                case AwlOperator.SPP_D:
                case AwlOperator.SPP_R:
                case AwlOperator.SPZ_I:
                case AwlOperator.SPZ_D:
                case AwlOperator.SPZ_R:
                case AwlOperator.JMP:
                case AwlOperator.JMPN:
                case AwlOperator.BEU:
                case AwlOperator.SPL:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Preprocesses for "or bit" engines.
        /// </summary>
        /// <param name="Statement">Current Statement.</param>
        private void PreProcessOrBit(IAwlStatement Statement)
        {
            // Stays null unless INIT_BIE is emitted below. The block-end branch uses this to
            // decide whether it can attach the OR ident's lifetime end to that statement.
            IPlusStatement statement = null;
            // Taken before any clearing, because ClearCurrentOrBit sets CurrentBracketStack.OR to
            // null. It may already be null here.
            IIdent oRIdent = m_StlBlockInformation.CurrentBracketStack.OR;
            bool isChangeOrBit = IsChangeOrBit(Statement.Operation);
            bool isOnlyBreaking = IsOnlyBreaking(Statement.Operation);

            // Dummy statements are handled like change-or-bit operators, so they can also trigger
            // the INIT_BIE.
            if (isChangeOrBit || (Statement.Operation == AwlOperator.Dummy))
            {
                // All three must hold. The OR must be open, ORinUse must have been set by
                // PostProcessOrBit after FN, FP or BLD_103, and the operator must not be one that
                // IsOnlyBreaking accepts.
                if (m_StlBlockInformation.CurrentBracketStack.ORinProgress && m_StlBlockInformation.CurrentBracketStack.ORinUse && !isOnlyBreaking)
                {
                    //Reads the value of the O-ident
                    var oReadDebugValue = DebugInfo.Read(oRIdent, TypeClass.BOOL);

                    //Inits the O-ident with the RLO
                    //(and set the lifetime end for "or (BIE-ident)" - but this is set later in code after 
                    //real usage of the ident)
                    statement = NewPlusStatement(Statement, PlusOperator.INIT_BIE);
                    // Forces the condition to NONE, replacing any condition the new statement may
                    // carry.
                    statement.StatementCondition = Condition.NONE;
                    // Operand 0 is the OR ident, tagged with a fresh debug-info uid derived from
                    // the AWL statement's UId.
                    statement.SetOperand(0, GetNextDebugInfoUid(Statement.UId), oRIdent);

                    // Emits the debug display for the OR bit using the value read before the
                    // INIT_BIE.
                    DisplayOrBit(Statement, EXTRA_INFO, oReadDebugValue);

                    // The RLO debug value is derived from the OR ident's value read above, not
                    // from the previous RLO.
                    RloDebugValue = CalcO(oReadDebugValue);
                }
            }

            // These operators close an open OR. Example: with ORinProgress and ORinUse set, JC is
            // a change-or-bit operator and not only-breaking, so an INIT_BIE is emitted above,
            // receives the ident's lifetime end here, and the OR is then cleared. BEU is
            // only-breaking, so statement stays null and only ClearCurrentOrBit runs.
            if (Statement.Operation == AwlOperator.BE || Statement.Operation == AwlOperator.BEB || Statement.Operation == AwlOperator.BEU || Statement.Operation == AwlOperator.BLD_102 || Statement.Operation == AwlOperator.UC || Statement.Operation == AwlOperator.CC || Statement.Operation == AwlOperator.JL || Statement.Operation == AwlOperator.JCN || Statement.Operation == AwlOperator.JNB || Statement.Operation == AwlOperator.JBI || Statement.Operation == AwlOperator.JC || Statement.Operation == AwlOperator.JCB)
            {
                if (m_StlBlockInformation.CurrentBracketStack.ORinProgress)
                {
                    // The lifetime end goes onto the INIT_BIE only when one was emitted and an OR
                    // ident exists.
                    if (statement != null && oRIdent != null)
                    {
                        statement.AddEndLifetime(oRIdent);
                    }
                    // Runs even when no INIT_BIE was emitted.
                    ClearCurrentOrBit();
                }
            }
        }

        /// <summary>
        /// Clears the current OR bit if used and resets it
        /// </summary>
        private void ClearCurrentOrBit()
        {
            // When OR is null, nothing happens and the ORinProgress and ORinUse flags keep their
            // values.
            if (m_StlBlockInformation.CurrentBracketStack.OR != null)
            {
                // Only an ident that was actually used gets a lifetime end. An unused OR ident is
                // simply dropped.
                if (m_StlBlockInformation.CurrentBracketStack.OR.Used)
                {
                    // insert time end marker into last available statement 
                    IPlusStatement lastStatement = m_PlusStatementCompiler.GetLastStatement() as IPlusStatement;

                    //If there is no statement previously (in bullet test statements
                    //are created only during the end of the bullet), create a dummy statement
                    //to attach the lifetime end to, and mark it it with the UID 0 to ignore it
                    //in the fill/dump.
                    if (lastStatement == null)
                    {
                        lastStatement = m_PlusStatementCompiler.AppendNewStatement();
                        lastStatement.UId = 0;
                        lastStatement.Operation = PlusOperator.NOOP;
                    }

                    // Ends the ident's lifetime at the most recent statement, so later statements
                    // cannot rely on it.
                    lastStatement.AddEndLifetime(m_StlBlockInformation.CurrentBracketStack.OR);
                }
                // Resets all three fields together, so the next OR sequence starts from a closed
                // state.
                m_StlBlockInformation.CurrentBracketStack.OR = null;
                m_StlBlockInformation.CurrentBracketStack.ORinProgress = false;
                m_StlBlockInformation.CurrentBracketStack.ORinUse = false;
            }
        }

        /// <summary>
        /// postprocesses for "or bit" engines, used to clear flags when bit usage is ended
        /// </summary>
        /// <param name="Statement">current statement</param>
        private bool PostProcessOrBit(IAwlStatement Statement)
        {
            // isUse closes the open OR. isEnd marks it as in use. No operator sets both.
            bool isUse = false;
            bool isEnd = false;

            // Operators that are not listed leave both flags false, so the OR state is left
            // unchanged.
            switch (Statement.Operation)
            {
                case AwlOperator.ON:
                case AwlOperator.X:
                case AwlOperator.XN:
                case AwlOperator.A:
                case AwlOperator.AN:
                case AwlOperator.O:
                case AwlOperator.R:
                case AwlOperator.S:
                case AwlOperator.FR:
                case AwlOperator.SP:
                case AwlOperator.SE:
                case AwlOperator.SD:
                case AwlOperator.SS:
                case AwlOperator.SF:
                case AwlOperator.Increment:
                case AwlOperator.Decrement:
                case AwlOperator.LOOP:
                case AwlOperator.CC:
                case AwlOperator.SPMZ_I:
                case AwlOperator.SPMZ_D:
                case AwlOperator.SPMZ_R:
                case AwlOperator.SPN_I:
                case AwlOperator.SPN_D:
                case AwlOperator.SPN_R:
                case AwlOperator.SPPZ_I:
                case AwlOperator.SPPZ_D:
                case AwlOperator.SPPZ_R:
                case AwlOperator.SPM_I:
                case AwlOperator.SPM_D:
                case AwlOperator.SPM_R:
                case AwlOperator.SPP_I:
                case AwlOperator.SPP_D:
                case AwlOperator.SPP_R:
                case AwlOperator.SPZ_I:
                case AwlOperator.SPZ_D:
                case AwlOperator.SPZ_R:
                case AwlOperator.JMP:
                case AwlOperator.JMPN:
                    isUse = true;
                    break;

                case AwlOperator.NOT:
                    // A bare NOT, with no operand access and no condition, does not count as a
                    // use, so the OR stays open across it.
                    if (Statement.OperandAccess != AwlAccess.NONE || Statement.StatementCondition != Condition.NONE)
                        isUse = true;
                    break;

                case AwlOperator.FN:
                case AwlOperator.FP:
                case AwlOperator.BLD_103:
                    // These operators are where ORinUse is set, which enables the INIT_BIE step in
                    // the next PreProcessOrBit.
                    isEnd = true;
                    break;
            }

            // Both branches require ORinProgress, so these flags have no effect when no OR is
            // open.
            if ((m_StlBlockInformation.CurrentBracketStack.ORinProgress) && isUse)
            {
                ClearCurrentOrBit();
            }

            if ((m_StlBlockInformation.CurrentBracketStack.ORinProgress) && isEnd)
            {
                m_StlBlockInformation.CurrentBracketStack.ORinUse = true;
            }

            // Always returns true.
            return true;
        }

        /// <summary>
        /// Looks up how the operator affects NFL. Write_0 and Write_1 set the stored flag, and any
        /// other state leaves it as it was. The return value is the flag after this update.
        /// Example: an operator mapped to Write_1 returns true, and an unlisted one then returns
        /// that same true.
        /// </summary>
        private bool ProcessNFL(AwlOperator Operator)
        {
            var nFLState = JumpsInOutBooleanExpressions.NFL.NFLStates.GetNFLState(Operator);

            switch (nFLState)
            {
                case JumpsInOutBooleanExpressions.NFL.NFLState.Write_0:
                    m_StlBlockInformation.NFL = false;
                    break;
                case JumpsInOutBooleanExpressions.NFL.NFLState.Write_1:
                    m_StlBlockInformation.NFL = true;
                    break;
                default: break;
            }

            return m_StlBlockInformation.NFL;
        }

        /// <summary>calculates the StatementCondition based on the Condition of the AWL-Statement</summary>
        /// <param name="Statement">the Statement to examine</param>
        /// <param name="PlusOperation">the PlusOperation type the  condition should apply to</param>
        private Condition GetStatementCondition(IAwlStatement Statement, PlusOperator PlusOperation)
        {
            // The AWL statement's own condition is the default result and is returned unchanged
            // unless PlusOperation is one of the jump-like operators below.
            AwlOperator OriginalOperation = Statement.Operation;
            Condition condition = Statement.StatementCondition;

            if ((PlusOperation == PlusOperator.JUMP) ||
              (PlusOperation == PlusOperator.JUMPN) ||
              (PlusOperation == PlusOperator.SPBJ) ||
              (PlusOperation == PlusOperator.INIT_BIE) ||
              (PlusOperation == PlusOperator.SPBNJ) ||
              (PlusOperation == PlusOperator.SPBBJ) ||
              (PlusOperation == PlusOperator.SPBNBJ) ||
              (PlusOperation == PlusOperator.CC_DX) ||
              (PlusOperation == PlusOperator.SPB) ||
              (PlusOperation == PlusOperator.SPBN) ||
              (PlusOperation == PlusOperator.SPBB) ||
              (PlusOperation == PlusOperator.SPBNB) ||
              (PlusOperation == PlusOperator.CC_FX))
            {
                // Operators outside this switch, including all bit operators, keep the statement's
                // own condition. Example: JPZ becomes GE, and SPMZ_D becomes LE.
                switch (OriginalOperation)
                {
                    case AwlOperator.JO: condition = Condition.OV; break;
                    case AwlOperator.JUO: condition = Condition.UO; break;
                    case AwlOperator.JZ: condition = Condition.EQ; break;
                    case AwlOperator.JP: condition = Condition.GT; break;
                    case AwlOperator.JN: condition = Condition.NE; break;
                    case AwlOperator.JM: condition = Condition.LT; break;
                    case AwlOperator.JPZ: condition = Condition.GE; break;
                    case AwlOperator.JMZ: condition = Condition.LE; break;
                    case AwlOperator.SPZ_I:
                    case AwlOperator.SPZ_D:
                    case AwlOperator.SPZ_R: condition = Condition.EQ; break;
                    case AwlOperator.SPMZ_I:
                    case AwlOperator.SPMZ_D:
                    case AwlOperator.SPMZ_R: condition = Condition.LE; break;
                    case AwlOperator.SPM_I:
                    case AwlOperator.SPM_D:
                    case AwlOperator.SPM_R: condition = Condition.LT; break;
                    case AwlOperator.SPN_I:
                    case AwlOperator.SPN_D:
                    case AwlOperator.SPN_R: condition = Condition.NE; break;
                    case AwlOperator.SPPZ_I:
                    case AwlOperator.SPPZ_D:
                    case AwlOperator.SPPZ_R: condition = Condition.GE; break;
                    case AwlOperator.SPP_I:
                    case AwlOperator.SPP_D:
                    case AwlOperator.SPP_R: condition = Condition.GT; break;
                }

                // None of these three is remapped by the switch above, so the negation below
                // applies to the statement's own condition.
                if ((OriginalOperation == AwlOperator.FP) ||
                  (OriginalOperation == AwlOperator.ON) ||
                  (OriginalOperation == AwlOperator.XN))
                {
                    // Applies only when there is no operand: range, width and operand access must
                    // all be empty. Example: ON with condition OV and no operand yields NO.
                    // Conditions not listed below stay unchanged.
                    if ((Statement.Range == 0) && (Statement.Width == 0) && (Statement.OperandAccess == AwlAccess.NONE))
                    {
                        switch (condition)
                        {
                            case Condition.BI: condition = Condition.NBI; break;
                            case Condition.OV: condition = Condition.NO; break;
                            case Condition.BR: condition = Condition.NBR; break;
                            case Condition.UO: condition = Condition.NUO; break;
                            case Condition.GT: condition = Condition.NOT_GT; break;
                            case Condition.LT: condition = Condition.NOT_LT; break;
                            case Condition.NE: condition = Condition.NOT_NE; break;
                            case Condition.EQ: condition = Condition.NOT_EQ; break;
                            case Condition.GE: condition = Condition.NOT_GE; break;
                            case Condition.LE: condition = Condition.NOT_LE; break;
                        }
                    }
                }
            }

            return condition;
        }

        /// <summary>
        /// create a label instruction and update sequence information for a potential Eti
        /// </summary>
        /// <param name="Statement">current statement</param>
        /// <returns>false if to many labels will make the compiler fail</returns>
        private bool CreateLabel(IAwlStatement Statement)
        {
            // A statement without a label emits nothing and does not count toward the limit.
            if (Statement.Label == null)
                return true;

            // The label statement carries the label operand and its own debug-info uid.
            IPlusStatement plusStatement = NewPlusStatement(Statement, PlusOperator.EXPORT_LABEL);
            plusStatement.SetOperand(0, GetNextDebugInfoUid(Statement.UId), Statement.Label.Operand);

            SetRloFromNewTcs();

            // The check runs after the label statement has already been created. Example: with a
            // maximum of 2, the first two calls raise m_LabelCount to 2, and the third finds 2 >=
            // 2, logs TooManyLabelRef, returns false and leaves the count at 2.
            if (m_LabelCount >= m_GetMaxLabels.Invoke())
            {
                LogBlockLogicError(Statement.UId, BlockLogicError.TooManyLabelRef);
                return false;
            }

            m_LabelCount++;
            return true;
        }

        /// <summary>
        /// releases all used native idents if the ident is not referenced in any bracket stack
        /// </summary>
        private void ReleaseAllUsedNativeIdents()
        {
            // Every released ident gets its lifetime end on this one statement.
            var lastStatement = m_PlusStatementCompiler.GetLastStatement() as IPlusStatement;
            // The cast requires IdentReleaseList to really be a List<IIdent>. Any other collection
            // throws InvalidCastException here.
            var releaseList = (List<IIdent>)m_StlBlockInformation.IdentReleaseList;

            // Iterates over a copy because idents are removed from releaseList inside the loop.
            IIdent[] releaseListCopy = new IIdent[releaseList.Count];
            releaseList.CopyTo(releaseListCopy);

            foreach (var ident in releaseListCopy)
            {
                bool isInBracketStack = false;
                // Compares by RefId against the OR and RLO idents of every bracket stack, not only
                // the current one.
                foreach (BracketStack B in m_StlBlockInformation.BracketStackList)
                {
                    if (B.OR != null)
                    {
                        if (B.OR.RefId == ident.RefId)
                        {
                            isInBracketStack = true;
                        }
                    }
                    if (B.RLO != null)
                    {
                        if (B.RLO.RefId == ident.RefId)
                        {
                            isInBracketStack = true;
                        }
                    }
                }

                // An ident that is still referenced stays in the release list, so a later call can
                // release it once no stack refers to it.
                if (!isInBracketStack)
                {
                    lastStatement.AddEndLifetime(ident);
                    releaseList.Remove(ident);
                }
            }
        }

        /// <summary>
        /// adds a BE instruction
        /// </summary>
        /// <param name="Statement">current statement</param>
        private void AddBreakInstruction(IAwlStatement Statement)
        {
            // The plus statement returned by NewPlusStatement is not used further.
            NewPlusStatement(Statement, PlusOperator.BECOND);
        }

        /// <summary>
        /// processes the following direct bit operations: L_DBX, L_DIX and L_MX
        /// </summary>
        /// <param name="Statement">the statement to process</param>
        private Sequence DirectBitOp(IAwlStatement Statement)
        {
            // A, AN and O each go to their own sequence builder, and every other operator goes to
            // the default builder. The six dispatchers below follow the same pattern with
            // different builders.
            var op = Statement.Operation;
            switch (op)
            {
                case AwlOperator.A: return S189(Statement);
                case AwlOperator.AN: return S201(Statement);
                case AwlOperator.O: return S213(Statement);
                default: return S2(Statement);
            }
        }

        /// <summary>
        /// processes the following indirect bit operations: L_DILX/DBLX
        /// </summary>
        /// <param name="Statement">the statement to process</param>
        private Sequence DxIndirectBitOp(IAwlStatement Statement)
        {
            // Same routing as DirectBitOp, using the builders for this operand form.
            var op = Statement.Operation;
            switch (op)
            {
                case AwlOperator.A: return S190(Statement);
                case AwlOperator.AN: return S202(Statement);
                case AwlOperator.O: return S214(Statement);
                default: return S3(Statement);
            }
        }

        /// <summary>
        /// processes the following indirect bit operations: L_MLX/MBLX
        /// </summary>
        /// <param name="Statement">the statement to process</param>
        private Sequence MLIndirectBitOp(IAwlStatement Statement)
        {
            // Same routing as DirectBitOp, using the builders for this operand form.
            var op = Statement.Operation;
            switch (op)
            {
                case AwlOperator.A: return S191(Statement);
                case AwlOperator.AN: return S203(Statement);
                case AwlOperator.O: return S215(Statement);
                default: return S4(Statement);
            }
        }

        /// <summary>
        /// processes the following indirect bit operations: L_PAX/PAD/PAW
        /// </summary>
        /// <param name="Statement">the statement to process</param>
        private Sequence ParamIndirectBitOp(IAwlStatement Statement)
        {
            // Same routing as DirectBitOp, using the builders for this operand form.
            var op = Statement.Operation;
            switch (op)
            {
                case AwlOperator.A: return S192(Statement);
                case AwlOperator.AN: return S204(Statement);
                case AwlOperator.O: return S216(Statement);
                default: return S5(Statement);
            }
        }

        /// <summary>
        /// processes the following indirect bit operations: ARX/ARD/ARW
        /// </summary>
        /// <param name="Statement">the statement to process</param>
        private Sequence ARIndirectBitOp(IAwlStatement Statement)
        {
            // Same routing as DirectBitOp, using the builders for this operand form.
            var op = Statement.Operation;
            switch (op)
            {
                case AwlOperator.A: return S193(Statement);
                case AwlOperator.AN: return S205(Statement);
                case AwlOperator.O: return S217(Statement);
                default: return S6(Statement);
            }
        }

        /// <summary>
        /// processes the following direct bit operations: L_DBB/DIB/MB
        /// </summary>
        /// <param name="Statement">the statement to process</param>
        private Sequence DxDirectBitOp(IAwlStatement Statement)
        {
            // Same routing as DirectBitOp, using the builders for this operand form.
            var op = Statement.Operation;
            switch (op)
            {
                case AwlOperator.A: return S194(Statement);
                case AwlOperator.AN: return S206(Statement);
                case AwlOperator.O: return S218(Statement);
                default: return S7(Statement);
            }
        }

        /// <summary>
        /// processes the following indirect bit operations: L_DILB/DBLB
        /// </summary>
        /// <param name="Statement">the statement to process</param>
        private Sequence DxDxIndirectBitOp(IAwlStatement Statement)
        {
            // Same routing as DirectBitOp, using the builders for this operand form.
            var op = Statement.Operation;
            switch (op)
            {
                case AwlOperator.A: return S195(Statement);
                case AwlOperator.AN: return S207(Statement);
                case AwlOperator.O: return S219(Statement);
                default: return S8(Statement);
            }
        }
    }
}
