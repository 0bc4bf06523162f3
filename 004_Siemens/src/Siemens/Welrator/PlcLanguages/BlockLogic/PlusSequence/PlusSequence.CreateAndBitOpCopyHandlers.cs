/*
 * Generates code for a parsed statement list. Create walks the statements in order and leaves out
 * CC, UC and INVALID ones. For every other statement it handles the label, the OR-bit bookkeeping
 * and the jump manager around a call to CreateSequence, which gets the entry for that statement's
 * operator from the Operators table. The small handlers further down follow one pattern: each
 * reads one attribute of the statement (range, width, operand access, scope of the first operand,
 * or condition), uses it as an index into its own table, and passes the chosen entry back to
 * CreateSequence. Create shares state with the rest of the partial class through fields such as
 * m_CompileUnit, m_PlusStatementCompiler, m_IdentManager, m_StlBlockInformation and m_JUList, so
 * it must set them before any statement is compiled. Errors go to the feedback service through
 * LogBlockLogicError, and Create returns a bool after checking for open brackets and unresolved
 * jumps.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.Interfaces.SimaticBaseTypes;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
    using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Context;
    using Siemens.Welrator.PlcLanguages.DebugInfo;
    using Siemens.Welrator.PlcLanguages.PLInterface;


    #region --- Class PlusSequence ------------------------------------------------------------------------------- //

    /// <summary>
    /// Applies the Plus operations, i.e. the actual code generation for a statement list.
    /// </summary>
    internal partial class PlusSequence
    {
        #region --- Create(), LogBlockLogicError() -------------------------------------------------------------- //

        /// <summary>
        /// Generates the code for a statement list by applying the Plus operations.
        ///
        /// Performs the following tasks:
        /// - sets up the PlusSequence instance (binds it to the CompileUnit, PlusCompiler, and statement list)
        /// - checks whether a called FB/FC only holds language information and logs an error if so
        /// - loops over the statements (except invalid, UC and CC statements) and compiles them:
        /// --- defines a label if one is present
        /// --- creates the sequence for the statement's operator
        /// --- handles compile errors (logs an error if an exception occurs)
        /// - afterwards checks for open brackets and unresolved jumps and logs an error if necessary
        /// </summary>
        /// <param name="statements">List of statements (acquired by the ExtendedParser)</param>
        /// <param name="compileUnit">is used to get the PlusStatementCompiler</param>
        /// <param name="debugValueSource"></param>
        /// <returns>as soon as an error occurs, false is returned, otherwise at the end of the method true is returned</returns>
        public bool Create(List<IBaseStatement> statements, ICompileUnit compileUnit, Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo.IDebugValueSource debugValueSource)
        {
            // Both arguments are checked before any field is written, so a null argument leaves
            // the instance exactly as it was.
            if (debugValueSource == null)
            {
                throw new ArgumentNullException("debugValueSource");
            }

            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            // The fields are assigned before the remaining null checks. A PlusSequenceException
            // thrown further down still leaves m_CompileUnit, the compiler and DebugInfo set from
            // this call. LogBlockLogicError depends on m_CompileUnit, so it can only be used after
            // this line has run.
            m_CompileUnit = compileUnit;
            m_PlusStatementCompiler = compileUnit.GetPlusCompiler();

            DebugInfo = debugValueSource;

            if (m_PlusStatementCompiler == null)
            {
                throw new PlusSequenceException("PlusSequence: a null reference occurred, the PlusStatementCompiler does not refer to any object");
            }

            // A new TCS is only enabled if the code block is not compiled for fast update.
            m_EnableTCS = ((m_CodeBlockDebugSwitch != DebugSwitch.FastUpdate) && (m_CodeBlockDebugSwitch != DebugSwitch.FastUpdateTCS));

            // retrieve the ident manager instance:
            m_IdentManager = (m_CompileUnit.Parent as IIECPLObject).IdentManager as Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;

            // The lookup above needs the compile unit's parent to be an IIECPLObject. This check
            // catches an ident manager that is missing or is not the internal IIdentManager,
            // because the as cast yields null in both cases.
            if (m_IdentManager == null)
            {
                throw new PlusSequenceException("PlusSequence: a null reference occurred, the NativeHeap does not refer to any object");
            }

            // m_Statements is the same list object that is emptied by statements.Clear() at the
            // end, so after a normal run it is empty as well. A null list is only detected after
            // the ident manager lookup, so errors from the earlier checks take precedence.
            m_Statements = statements;

            if (m_Statements == null)
            {
                throw new PlusSequenceException("PlusSequence: a null reference occurred, the statement list does not refer to any object");
            }

            // loop over all instructions:
            bool bReturnValue = true;
            // This flag ensures the RLO set-up from a new TCS runs exactly once, for the first
            // statement that passes the filter. That holds even if the statement is then skipped
            // or fails. If no statement passes the filter, the set-up never runs.
            bool bIsFirstStatement = true;
            // Cast requires every element to be an IAwlStatement; an element of another type
            // throws InvalidCastException during enumeration, outside the try block below.
            // Statements removed by the filter get no label, OR-bit or jump handling at all, but
            // they still count in statements.Count when the error uid is chosen at the end.
            foreach (IAwlStatement currentStatement in statements.Cast<IAwlStatement>().Where(statement =>
                statement.Operation != AwlOperator.CC
                && statement.Operation != AwlOperator.UC
                && statement.Operation != AwlOperator.INVALID))
            {
                // The context is set first so that the debug value source refers to this statement
                // during every step below, including the RLO set-up for the first statement.
                this.DebugInfo.Context = currentStatement;
                if (bIsFirstStatement)
                {
                    // m_EnableTCS has already been derived from m_CodeBlockDebugSwitch at this
                    // point, so that switch must be set before Create is called.
                    SetRloFromNewTcs();
                    bIsFirstStatement = false;
                }

                // check whether a called FB/FC only holds language information:
                if (currentStatement.CallInfo != null)
                {
                    // Only a callee that is an FB or FC block is examined. Other callees, and
                    // statements without call information, go straight on to compilation.
                    if (currentStatement.CallInfo.Callee != null)
                    {
                        if (currentStatement.CallInfo.Callee is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IFBBlock ||
                            currentStatement.CallInfo.Callee is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IFCBlock)
                        {
                            // Both sides are cast to long so that only the numeric values of the
                            // two enum members are compared.
                            if ((long)currentStatement.CallInfo.Callee.IdentState == (long)IdentStates.IdentStateContainsLangInfoOnly)
                            {
                                // The error points at the calling statement's UId and carries the
                                // callee's RefId and Name as message arguments.
                                LogBlockLogicError(currentStatement.UId, BlockLogicError.IDENT_STATE_DOES_NOT_CONTAIN_BLOCK_HEADER_ERROR,
                                    currentStatement.CallInfo.Callee.RefId, currentStatement.CallInfo.Callee.Name);
                                bReturnValue = false;
                                // The break ends the loop, so no later statement is compiled.
                                // Control still reaches the checks after the loop, and because
                                // bReturnValue is now false a second error may be logged there.
                                // For example, INTERNAL_COMPILER_ERROR is logged when no brackets
                                // are open.
                                break;
                            }
                        }
                    }
                }

                // An operation outside the Operators table marks the result as failed. The loop
                // then carries on with the next statement.
                if (currentStatement.Operation < 0 || (int)currentStatement.Operation > Operators.GetUpperBound(0))
                {
                    // The statement is skipped here. Label and OR-bit handling below do not run
                    // for it.
                    bReturnValue = false;
                    // No error is logged at this point. The failure surfaces only through the
                    // checks after the loop.
                    continue;
                }

                // retrieve the AWL instruction:
                if (currentStatement.Label != null)
                {
                    //! Supplement (AWL --> BOOLEAN-Expression):
                    //! OR combinations for completing the JMP in BOOLEAN-Expression handling:
                    PreProcessOrBit(currentStatement);

                    // With two or more locations on the label operand, the OR bit set up by
                    // PreProcessOrBit is cleared before the label is defined. With exactly one
                    // location it is kept.
                    if (currentStatement.Label.Operand.NumLocations >= 2)
                    {
                        ClearCurrentOrBit();
                    }

                    // define a label:
                    if (CreateLabel(currentStatement) == false)
                    {
                        // A failed label definition only marks the result as failed. The statement
                        // itself is still compiled below.
                        bReturnValue = false;
                    }
                }

                // Together with the labelled branch above, PreProcessOrBit runs exactly once for
                // every statement that reaches this point.
                if (currentStatement.Label == null)
                {
                    PreProcessOrBit(currentStatement);
                }

                //! Supplement (AWL --> BOOLEAN-Expression):
                //! OR combinations for completing the JMP in expression handling:
                if (currentStatement.Operation == AwlOperator.RB)
                {
                    // RB statements are handed to the jump manager here and get no sequence below.
                    // The &= keeps an earlier failure even if the manager succeeds.
                    bReturnValue &= m_JumpsInOutBooleanExpressionManager.ManageStatement(currentStatement);
                }

                // No sequence is generated for RB, BEA, BE, LEAVE and BLD; these statements get
                // only the label and OR-bit handling above. INVALID, UC and CC cannot reach this
                // point because the loop filter removes them.
                if (currentStatement.Operation != AwlOperator.INVALID
                    && currentStatement.Operation != AwlOperator.RB
                    && currentStatement.Operation != AwlOperator.BEA
                    && currentStatement.Operation != AwlOperator.BE
                    && currentStatement.Operation != AwlOperator.LEAVE
                    && currentStatement.Operation != AwlOperator.BLD
                    && currentStatement.Operation != AwlOperator.UC
                    && currentStatement.Operation != AwlOperator.CC)
                {
                    // Only BlockCompilerException and InvalidOperationException are caught. Any
                    // other exception leaves Create without being handled, including an
                    // out-of-range table index in one of the handlers below.
                    try
                    {
                        // CreateSequence receives the Operators entry for this operation. When
                        // that entry is one of the handlers below, the handler indexes a further
                        // table by another statement attribute and calls CreateSequence again.
                        Sequence sequence = this.CreateSequence(currentStatement, Operators[(int)currentStatement.Operation]);
                        // OR-bit post-processing runs right after the sequence is created and
                        // before the native idents are released. A failure here only marks the
                        // result and does not stop the steps that follow.
                        if (!PostProcessOrBit(currentStatement))
                        {
                            bReturnValue = false;
                        }
                        // The native idents used by this statement are released before the next
                        // statement starts, so none are held across statements.
                        ReleaseAllUsedNativeIdents();

                        // check delegate for nothing:
                        if (sequence == null)
                        {
                            // A null sequence marks failure but does not skip the NFL update or
                            // the jump handling below.
                            bReturnValue = false;
                        }

                        // update the Nfl:
                        if (sequence != new Sequence(this.S183))
                        {
                            // Sequence is a delegate type, so this comparison checks target and
                            // method. The NFL is updated for every result except S183 bound to
                            // this instance.
                            ProcessNFL(currentStatement.Operation);
                        }
                        // Each compiled statement reaches the jump manager only after its NFL
                        // update, and the manager's result is folded into the overall result with
                        // &=.
                        bReturnValue &= m_JumpsInOutBooleanExpressionManager.ManageStatement(currentStatement);
                    }
                    catch (BlockCompilerException)
                    {
                        // This return skips the bracket and jump checks after the loop and also
                        // skips statements.Clear(), so the caller's list keeps its statements
                        // after this failure.
                        LogBlockLogicError(BlockLogicError.INTERNAL_COMPILER_ERROR);
                        return false;
                    }
                    catch (InvalidOperationException)
                    {
                        // The two strings are passed to INTERNAL_ERROR as message arguments. As
                        // with the return above, the list is not cleared on this path.
                        LogBlockLogicError(BlockLogicError.INTERNAL_ERROR,
                            "compilation failed",
                            " with the originating TIA-RELEASE-version: please export the project data and then import it into a newly created project. Then upgrade again.");
                        return false;
                    }
                }
            }

            //! Supplement (AWL --> BOOLEAN-Expression):
            //! OR combinations for completing the JMP in expression handling:
            if (m_StlBlockInformation.CurrentBracketStack.ORinProgress)
            {
                // An OR still in progress on the current bracket stack when the list ends is
                // recorded in the block information. It is not treated as an error here.
                m_StlBlockInformation.STLNetworkEndsWithOpenAndBeforeOR = true;
            }

            // If more than one bracket stack is left at the end, some nesting opened in this list
            // was not closed, and the run is marked as failed.
            if (m_StlBlockInformation.BracketStackList.Count > 1)
            {
                bReturnValue = false;
            }

            // Jumps still held in m_JUList at the end were not resolved within this list, and they
            // fail the run.
            if (m_JUList.Count > 0)
            {
                bReturnValue = false;
            }

            // Errors are reported when the run failed or brackets remain open. With no open
            // brackets and no closing bracket before an opening one, a generic internal compiler
            // error is logged. Otherwise a missing-nesting error is logged, unless the jump
            // manager reports that the bracket stack depth was exceeded.
            if (bReturnValue == false || m_StlBlockInformation.OpenBrackets != 0)
            {
                if (m_StlBlockInformation.OpenBrackets == 0 && m_StlBlockInformation.ClosingBracketBeforeOpenBracket == false)
                {
                    LogBlockLogicError(BlockLogicError.INTERNAL_COMPILER_ERROR);
                }
                else if (!m_JumpsInOutBooleanExpressionManager.IsBracketStackDepthExceeded())
                {
                    // The uid points at the closing bracket that came before its opening bracket
                    // when there is one, and otherwise at the last statement. Example: with five
                    // statements and no such bracket the error uses statements[4].UId, and with an
                    // empty list the uid stays 0.
                    int uid = 0;
                    if (statements.Count > 0)
                    {
                        uid = m_StlBlockInformation.ClosingBracketBeforeOpenBracket ? m_StlBlockInformation.ClosingBracketBeforeOpenBracketStatementUId : statements[statements.Count - 1].UId;
                    }
                    LogBlockLogicError(uid, BlockLogicError.MISSING_CLOSING_NESTING_ERR);
                }
            }
            // This empties the caller's list, which is also m_Statements. It happens only on this
            // normal path, not on the early returns from the catch blocks.
            statements.Clear();

            return bReturnValue;
        }

        #endregion //    --- Create(), LogBlockLogicError() --- //


        #region --- Utilities ----------------------------------------------------------------------------------- //

        /// <summary>
        /// This method returns the appropriate TypeClass to a given native address width.
        /// </summary>
        /// <param name="width">width of a given native address</param>
        /// <returns>the appropriate TypeClass to the given native address width</returns>
        public static TypeClass GetOperandTypeFromWidth(OperandWidth width)
        {
            // Each listed width maps to exactly one type class, and any other OperandWidth value
            // falls back to CLASS_TYPE_VARIANT instead of throwing. Example: OperandWidth.Word
            // yields CLASS_TYPE_WORD and OperandWidth.DoubleInteger yields CLASS_TYPE_DINT.
            switch (width)
            {
                case OperandWidth.Double:
                    return TypeClass.CLASS_TYPE_DWORD;

                case OperandWidth.DoubleInteger:
                    return TypeClass.CLASS_TYPE_DINT;

                case OperandWidth.Integer:
                    return TypeClass.CLASS_TYPE_INT;

                case OperandWidth.Byte:
                    return TypeClass.CLASS_TYPE_BYTE;

                case OperandWidth.Word:
                    return TypeClass.CLASS_TYPE_WORD;

                case OperandWidth.Bool:
                    return TypeClass.CLASS_TYPE_BOOL;

                default:
                    return TypeClass.CLASS_TYPE_VARIANT;
            }
        }

        #endregion //    --- Utilities --- //


        #region --- Helper methods for Compiler method ---------------------------------------------------------- //

        /// <summary>
        /// Property that provides a reference to the statement list of the PlusStatementListCompiler. Returns null if m_PlusStatementCompiler is not a PlusStatementListCompiler instance.
        /// </summary>
        private List<IBaseStatement> StatementArray
        {
            get
            {
                // Callers must handle a null result. It is returned both before Create has set a
                // compiler and when the compiler is of another type.
                if (m_PlusStatementCompiler == null || !(m_PlusStatementCompiler is PlusStatementListCompiler))
                {
                    return null;
                }
                else
                {
                    return (m_PlusStatementCompiler as PlusStatementListCompiler).StatementArray;
                }
            }
        }

        /// <summary>
        /// Outputs the error specified by messageId to the FeedbackFacility.
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="err_args"></param>
        private void LogBlockLogicError(BlockLogicError messageId, params Object[] err_args)
        {
            // Uid 0 is used when an error is not tied to a particular statement. Create uses the
            // same value when its statement list is empty.
            LogBlockLogicError(0, messageId, err_args);
        }

        /// <summary>
        /// Outputs the error specified by messageId to the FeedbackFacility.
        /// </summary>
        /// <param name="uid">uid of an IAwlStatement or IBlockBase object</param>
        /// <param name="messageId"></param>
        /// <param name="err_args"></param>
        private void LogBlockLogicError(int uid, BlockLogicError messageId, params Object[] err_args)
        {
            const string sServiceId = "FeedbackBlocklogic";

            // get an instance of an error logger
            var logger = new ErrorLogger();

            // set the logger up
            logger.FeedbackContext = m_CompileUnit.Parent.FeedbackContext;
            // A new logger is built for every call, so each error is logged on its own with the
            // SingleEntry display strategy in the parent's feedback context.
            logger.ErrorDisplayStrategy = DisplayStrategy.SingleEntry;
            logger.ServicId = sServiceId;

            // log errors
            logger.LogError(uid, messageId, err_args);
            // The location navigator is attached after LogError and links the entry to the compile
            // unit's parent and its RefID. Both this step and the feedback context read
            // m_CompileUnit, so it must be set before any error is logged.
            logger.AddLocationNavigator(m_CompileUnit.Parent, m_CompileUnit.RefID);
        }

        #endregion //    --- Helper methods for Compiler method -------- //


        #region --- Instruction Apply Handlers ------------------------------------------------------------------ //

        #region -------BitOp (U, O, X, UN, ON, XN, UBo, OBo, XBo, UNBo, ONBo, XNBo) --- //

        /// <summary>
        /// Dispatch step: the statement's Range is used as an index into BitOpRanges, and
        /// CreateSequence applies the selected entry. There is no bounds check, so a Range outside
        /// the table throws IndexOutOfRangeException, which Create does not catch.
        /// </summary>
        private PlusSequence.Sequence BitOpRange(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpRanges[(int)Statement.Range]);
        }

        /// <summary>
        /// The Width handlers that follow differ only in the table they index. Example: a Width
        /// that casts to 2 selects BitOpWidths_RngEAMP[2]. As with Range, a value past the end of
        /// the table throws.
        /// </summary>
        private PlusSequence.Sequence BitOpWidth_RngEAMP(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpWidths_RngEAMP[(int)Statement.Width]);
        }

        private PlusSequence.Sequence BitOpWidth_RngDXD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpWidths_RngDXD[(int)Statement.Width]);
        }

        private PlusSequence.Sequence BitOpWidth_RngLoc(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpWidths_RngLoc[(int)Statement.Width]);
        }

        private PlusSequence.Sequence BitOpWidth_RngTim(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpWidths_RngTim[(int)Statement.Width]);
        }

        private PlusSequence.Sequence BitOpWidth_RngCnt(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpWidths_RngCnt[(int)Statement.Width]);
        }

        private PlusSequence.Sequence BitOpWidth_RngNon(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpWidths_RngNon[(int)Statement.Width]);
        }

        private PlusSequence.Sequence BitOpWidth_RngExt(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpWidths_RngExt[(int)Statement.Width]);
        }

        /// <summary>
        /// The access handlers that follow index their table by the statement's OperandAccess, with
        /// the same lack of bounds checking as the handlers above.
        /// </summary>
        private PlusSequence.Sequence BitOpAccess_RngEAMP(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpAccesses_RngEAMP[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence BitOpAccess_RngDXD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpAccesses_RngDXD[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence BitOpAccess_RngLoc(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpAccesses_RngLoc[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence BitOpAccess_RngExt(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpAccesses_RngExt[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence BitOpAccess_RngTim(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpAccesses_RngTim[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence BitOpAccess_RngCnt(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpAccesses_RngCnt[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence BitOpAccess_RngNon(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpAccesses_RngNon[(int)Statement.OperandAccess]);
        }

        /// <summary>
        /// The scope handlers read the Scope of the first operand, so the statement needs at least
        /// one operand before the table can be indexed.
        /// </summary>
        private PlusSequence.Sequence BitOpScope_RngEAMP_AccMILDMD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpScopes_RngEAMP_AccMILDMD[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence BitOpScope_RngDXD_AccMILDMD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpScopes_RngDXD_AccMILDMD[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence BitOpScope_RngLoc_AccMILDMD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpScopes_RngLoc_AccMILDMD[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence BitOpScope_RngTim_AccMILDMD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpScopes_RngTim_AccMILDMD[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence BitOpScope_RngCnt_AccMILDMD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpScopes_RngCnt_AccMILDMD[(int)Statement.Operands[0].Operand.Scope]);
        }

        /// <summary>
        /// Selects by the statement's StatementCondition, which makes this the only bit-operation
        /// handler that does not index by an operand attribute.
        /// </summary>
        private PlusSequence.Sequence BitOpCondition_RngNon_AccUndef(IAwlStatement Statement)
        {
            return CreateSequence(Statement, BitOpConditions_RngNon_AccUndef[(int)Statement.StatementCondition]);
        }

        #endregion //


        #region

        //------- CopyInstRange_L --- //

        private PlusSequence.Sequence CopyInstRange_L(IAwlStatement Statement)
        {
            // Range-keyed dispatch into CopyInstRanges_L. The T, LAR and TAR versions below work
            // the same way with their own tables.
            return CreateSequence(Statement, CopyInstRanges_L[(int)Statement.Range]);
        }

        //------- CopyInstRange_T --- //

        private PlusSequence.Sequence CopyInstRange_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstRanges_T[(int)Statement.Range]);
        }

        #endregion


        #region

        //------- CopyInstRange_LAR --- //

        private PlusSequence.Sequence CopyInstRange_LAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstRanges_LAR[(int)Statement.Range]);
        }

        //------- CopyInstRange_TAR --- //

        private PlusSequence.Sequence CopyInstRange_TAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstRanges_TAR[(int)Statement.Range]);
        }

        #endregion


        //------- CopyInstWidth (L) --- //
        #region

        private PlusSequence.Sequence CopyInstWidth_RngEAMPiPo_L(IAwlStatement Statement)
        {
            // These handlers select by Width, one table per range group, for the L copy
            // instructions.
            return CreateSequence(Statement, CopyInstWidths_RngEAMPiPo_L[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngDXD_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngDXD_L[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngLoc_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngLoc_L[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngCon_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngCon_L[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngExt_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngExt_L[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngTimCnt_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngTimCnt_L[(int)Statement.Width]);
        }

        #endregion

        //------- CopyInstAccess (L) --- //
        #region

        private PlusSequence.Sequence CopyInstAccess_RngEAMPiPo_WdtByteWord_L(IAwlStatement Statement)
        {
            // Access-keyed dispatch for L: the ByteWord handlers and the DWord handlers use
            // separate tables for the same range groups.
            return CreateSequence(Statement, CopyInstAccesses_RngEAMPiPo_WdtByteWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngDXD_WdtByteWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngDXD_WdtByteWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngLoc_WdtByteWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngLoc_WdtByteWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngCon_WdtByteWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngCon_WdtByteWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngExt_WdtByteWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngExt_WdtByteWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngEAMPiPo_WdtDWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngEAMPiPo_WdtDWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngDXD_WdtDWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngDXD_WdtDWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngLoc_WdtDWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngLoc_WdtDWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngCon_WdtDWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngCon_WdtDWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngExt_WdtDWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngExt_WdtDWord_L[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngTimCnt_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngTimCnt_L[(int)Statement.OperandAccess]);
        }

        #endregion

        //------- CopyInstScope (L) --- //
        #region

        private PlusSequence.Sequence CopyInstScope_RngEAMPiPo_AccMILDMD_WdtByteWord_L(IAwlStatement Statement)
        {
            // Scope-keyed dispatch for L, indexed by the first operand's Scope. The statement must
            // therefore carry at least one operand.
            return CreateSequence(Statement, CopyInstScopes_RngEAMPiPo_AccMILDMD_WdtByteWord_L[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngDXD_AccMILDMD_WdtByteWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngDXD_AccMILDMD_WdtByteWord_L[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngLoc_AccMILDMD_WdtByteWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngLoc_AccMILDMD_WdtByteWord_L[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngEAMPiPo_AccMILDMD_WdtDWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngEAMPiPo_AccMILDMD_WdtDWord_L[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngDXD_AccMILDMD_WdtDWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngDXD_AccMILDMD_WdtDWord_L[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngLoc_AccMILDMD_WdtDWord_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngLoc_AccMILDMD_WdtDWord_L[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngTimCnt_AccMILDMD_L(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngTimCnt_AccMILDMD_L[(int)Statement.Operands[0].Operand.Scope]);
        }

        #endregion

        //------- CopyInstWidth (T) --- //
        #region

        private PlusSequence.Sequence CopyInstWidth_RngEAMPiPo_T(IAwlStatement Statement)
        {
            // These handlers select by Width for the T copy instructions, using their own tables.
            return CreateSequence(Statement, CopyInstWidths_RngEAMPiPo_T[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngDXD_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngDXD_T[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngLoc_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngLoc_T[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngExt_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngExt_T[(int)Statement.Width]);
        }
        #endregion

        //------- CopyInstAccess (T) --- //
        #region

        private PlusSequence.Sequence CopyInstAccess_RngEAMPiPo_WdtByteWord_T(IAwlStatement Statement)
        {
            // Access-keyed dispatch for T, split into ByteWord and DWord tables in the same way as
            // for L.
            return CreateSequence(Statement, CopyInstAccesses_RngEAMPiPo_WdtByteWord_T[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngDXD_WdtByteWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngDXD_WdtByteWord_T[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngLoc_WdtByteWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngLoc_WdtByteWord_T[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngExt_WdtByteWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngExt_WdtByteWord_T[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngEAMPiPo_WdtDWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngEAMPiPo_WdtDWord_T[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngDXD_WdtDWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngDXD_WdtDWord_T[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngLoc_WdtDWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngLoc_WdtDWord_T[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngExt_WdtDWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngExt_WdtDWord_T[(int)Statement.OperandAccess]);
        }

        #endregion

        //------- CopyInstScope (T) --- //
        #region

        private PlusSequence.Sequence CopyInstScope_RngEAMPiPo_AccMILDMD_WdtByteWord_T(IAwlStatement Statement)
        {
            // Scope-keyed dispatch for T, which also reads Operands[0] and so needs at least one
            // operand.
            return CreateSequence(Statement, CopyInstScopes_RngEAMPiPo_AccMILDMD_WdtByteWord_T[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngDXD_AccMILDMD_WdtByteWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngDXD_AccMILDMD_WdtByteWord_T[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngLoc_AccMILDMD_WdtByteWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngLoc_AccMILDMD_WdtByteWord_T[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngEAMPiPo_AccMILDMD_WdtDWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngEAMPiPo_AccMILDMD_WdtDWord_T[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngDXD_AccMILDMD_WdtDWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngDXD_AccMILDMD_WdtDWord_T[(int)Statement.Operands[0].Operand.Scope]);
        }

        private PlusSequence.Sequence CopyInstScope_RngLoc_AccMILDMD_WdtDWord_T(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstScopes_RngLoc_AccMILDMD_WdtDWord_T[(int)Statement.Operands[0].Operand.Scope]);
        }

        #endregion

        //------- CopyInstWidth (LAR) --- //
        #region

        private PlusSequence.Sequence CopyInstWidth_RngEAMPiPo_LAR(IAwlStatement Statement)
        {
            // These handlers select by Width for LAR, with one table for each range group.
            return CreateSequence(Statement, CopyInstWidths_RngEAMPiPo_LAR[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngDXD_LAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngDXD_LAR[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngLoc_LAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngLoc_LAR[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngCon_LAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngCon_LAR[(int)Statement.Width]);
        }

        #endregion

        //------- CopyInstAccess (LAR) --- //
        #region

        private PlusSequence.Sequence CopyInstAccess_RngEAMPiPo_WdtDWord_LAR(IAwlStatement Statement)
        {
            // Access-keyed dispatch for LAR, which uses DWord tables only.
            return CreateSequence(Statement, CopyInstAccesses_RngEAMPiPo_WdtDWord_LAR[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngDXD_WdtDWord_LAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngDXD_WdtDWord_LAR[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngLoc_WdtDWord_LAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngLoc_WdtDWord_LAR[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngCon_WdtDWord_LAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngCon_WdtDWord_LAR[(int)Statement.OperandAccess]);
        }

        #endregion

        //------- CopyInstWidth (TAR) --- //
        #region

        private PlusSequence.Sequence CopyInstWidth_RngEAMPiPo_TAR(IAwlStatement Statement)
        {
            // These handlers select by Width for TAR, with one table for each of three range
            // groups.
            return CreateSequence(Statement, CopyInstWidths_RngEAMPiPo_TAR[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngDXD_TAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngDXD_TAR[(int)Statement.Width]);
        }

        private PlusSequence.Sequence CopyInstWidth_RngLoc_TAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstWidths_RngLoc_TAR[(int)Statement.Width]);
        }

        #endregion

        //------- CopyInstAccess (TAR) --- //
        #region

        private PlusSequence.Sequence CopyInstAccess_RngEAMPiPo_WdtDWord_TAR(IAwlStatement Statement)
        {
            // Access-keyed dispatch for TAR, which uses DWord tables only.
            return CreateSequence(Statement, CopyInstAccesses_RngEAMPiPo_WdtDWord_TAR[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngDXD_WdtDWord_TAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngDXD_WdtDWord_TAR[(int)Statement.OperandAccess]);
        }

        private PlusSequence.Sequence CopyInstAccess_RngLoc_WdtDWord_TAR(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CopyInstAccesses_RngLoc_WdtDWord_TAR[(int)Statement.OperandAccess]);
        }

        #endregion

        //------- AddrHandlingAccess --- //
        #region

        private PlusSequence.Sequence AddrHandlingAccess(IAwlStatement Statement)
        {
            // Indexes AddrHandlingAccesses by the statement's OperandAccess.
            return CreateSequence(Statement, AddrHandlingAccesses[(int)Statement.OperandAccess]);
        }

        #endregion

        //------- AddrHandlingRange --- //
        #region

        private PlusSequence.Sequence AddrHandlingRange(IAwlStatement Statement)
        {
            // Indexes AddrHandlingRanges by the statement's Range.
            return CreateSequence(Statement, AddrHandlingRanges[(int)Statement.Range]);
        }

        #endregion

        //------- AddrHandlingWidth --- //
        #region

        private PlusSequence.Sequence AddrHandlingWidth(IAwlStatement Statement)
        {
            // Indexes AddrHandlingWidths by the statement's Width.
            return CreateSequence(Statement, AddrHandlingWidths[(int)Statement.Width]);
        }

        #endregion

        //------- TimerCounterRange_START --- //
        #region

        private PlusSequence.Sequence TimerCounterRange_START(IAwlStatement Statement)
        {
            // Indexes TimerCounterRanges_START by the statement's Range. As with every handler
            // here, an index outside the table throws instead of returning null.
            return CreateSequence(Statement, TimerCounterRanges_START[(int)Statement.Range]);
        }

        #endregion

        #endregion //    --- Instruction Apply Handlers ---
    }

    #endregion //    --- Class PlusSequence ---
}
