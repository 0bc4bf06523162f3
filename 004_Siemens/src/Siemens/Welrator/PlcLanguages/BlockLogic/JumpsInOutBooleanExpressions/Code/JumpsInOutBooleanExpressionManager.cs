using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.NFL;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Collectors;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Debug;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.NFL.StatementInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Instruction;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.NodeElements;
using BlockCheckErrorLogger = Siemens.Welrator.PlcLanguages.BlockLogic.Analysis.BlockCheckErrorLogger;
using IBlockCheckErrorLogger = Siemens.Welrator.PlcLanguages.BlockLogic.Analysis.IBlockCheckErrorLogger;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Code
{
    /// <summary>
    /// Walks STL statements one at a time through ManageStatement and keeps two level trackers: one
    /// for statement levels (OR-chains, brackets, NFL changes) and one for bracket levels only.
    /// Jumps and labels are matched through the data collector, so state from earlier statements
    /// decides how later jumps and labels are judged. Instances are stateful and meant for a single
    /// pass over one block.
    /// </summary>
    sealed class JumpsInOutBooleanExpressionManager : IJumpsInOutBooleanExpressionManager
    {
        /// <summary>
        /// Builds the manager with the default collaborators for one code block. The register
        /// analysis is passed as a factory so it runs only when it is actually needed.
        /// </summary>
        public static IJumpsInOutBooleanExpressionManager Create(IPlusCodeBlock codeBlock)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            // The factory closes over codeBlock, so a lazily created provider still analyses the
            // same block later on.
            return new JumpsInOutBooleanExpressionManager(new BlockCheckErrorLogger(codeBlock),
                                                          () => new RegisterAnalysisResultsProvider(codeBlock),
                                                          new CriticalJumpsCollector(),
                                                          new LevelInfoDebugOutputter(),
                                                          BlockContainBRIVOBEXNetwork(codeBlock));
        }

        /// <summary>
        /// True when the block itself is BRIVOBEX or when any of its compile units is BRIVOBEX.
        /// </summary>
        private static bool BlockContainBRIVOBEXNetwork(IPlusCodeBlock codeBlock)
        {
            if (codeBlock.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.BRIVOBEX)
            {
                return true;
            }

            return codeBlock.CompileUnits.Any(cu => cu.ProgrammingLanguage == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.BRIVOBEX);
        }

        /// <summary>
        /// Every collaborator is required and a null throws at once, so later code never has to
        /// check them again.
        /// </summary>
        public JumpsInOutBooleanExpressionManager(
            IBlockCheckErrorLogger errorLogger,
            Func<IRegisterAnalysisResultsProvider> registerAnalysisResultsProviderFactory,
            ICriticalJumpsCollector criticalJumpsCollector,
            ILevelInfoDebugOutputter levelInfoDebugOutputter,
            bool blockContainsAnyBRIVOBEX)
        {
            if (errorLogger == null)
            {
                throw new ArgumentNullException("errorLogger");
            }
            m_ErrorLogger = errorLogger;

            if (registerAnalysisResultsProviderFactory == null)
            {
                throw new ArgumentNullException("registerAnalysisResultsProviderFactory");
            }
            m_RegisterAnalysisResultsProviderFactory = registerAnalysisResultsProviderFactory;

            if (criticalJumpsCollector == null)
            {
                throw new ArgumentNullException("criticalJumpsCollector");
            }
            m_CriticalJumpsCollector = criticalJumpsCollector;

            if (levelInfoDebugOutputter == null)
            {
                throw new ArgumentNullException("levelInfoDebugOutputter");
            }
            m_LevelInfoDebugOutputter = levelInfoDebugOutputter;

            // Neither an OR-chain nor pre-analysis is active before the first statement.
            m_InOrChain = false;
            m_IsOrBreakingJumpConstruct = false;
            m_AnalyzeStatementsAfterLabel = false;

            m_AndBeforeOrManager = new AndBeforeOrManager();
            m_NFLManager = new NFLManager();
            // The statement and bracket managers are separate instances of the same type, so each
            // keeps its own level numbering.
            m_StatementLevelInfoManager = new LevelInfoManager();
            m_BracketLevelInfoManager = new LevelInfoManager();

            m_LevelInfoDataCollector = new LevelInfoDataCollector();
            m_CriticalLabelsCollector = new CriticalLabelsCollector();

            m_StatementLevelInfoDetails = new LevelInfoDetails();
            m_BracketLevelInfoDetails = new LevelInfoDetails();

            // Blocks that contain BRIVOBEX get the register analysis built eagerly in the constructor.
            // All other blocks build it on first use through RegisterAnalysisResultsProvider.
            if (blockContainsAnyBRIVOBEX)
            {
                m_RegisterAnalysisResultsProvider = m_RegisterAnalysisResultsProviderFactory();
            }
        }

        /// <summary>
        /// Lazily creates the provider and caches it. A factory that returns null throws
        /// InvalidOperationException on every access, because nothing gets cached.
        /// </summary>
        private IRegisterAnalysisResultsProvider RegisterAnalysisResultsProvider
        {
            get
            {
                if (m_RegisterAnalysisResultsProvider == null)
                {
                    m_RegisterAnalysisResultsProvider = m_RegisterAnalysisResultsProviderFactory();
                    if (m_RegisterAnalysisResultsProvider == null)
                    {
                        throw new InvalidOperationException("The registerAnalysisResultsProviderFactory does not " +
                            "provide a IRegisterAnalysisResultsProvider.");
                    }
                }
                return m_RegisterAnalysisResultsProvider;
            }
        }

        /// <summary>
        /// Processes one statement in block order and returns false only when the statement cannot
        /// be analysed: too many open brackets, or a jump with no target operand. The order below
        /// matters. Levels are configured before the OR state is computed, the jump is processed
        /// before the label, and the pre-analysis after a label must see the flags that ProcessJump
        /// and ProcessLabel set.
        /// </summary>
        public bool ManageStatement(IAwlStatement statement)
        {
            // The current statement is kept in a field because every helper below reads it rather
            // than taking a parameter.
            m_UniqueStatement = new UniqueStatementId(statement);
            // we need to calculate NFL-State for every instruction
            m_NFLManager.CalculateNFL(m_UniqueStatement);

            // NOP statement cannot influence the result
            if ((statement.Operation == AwlOperator.Nop) ||
                (statement.Operation == AwlOperator.Block_Start_OB) ||
                (statement.Operation == AwlOperator.Block_Start_FB) ||
                (statement.Operation == AwlOperator.Block_Start_FC) ||
                (statement.Operation == AwlOperator.Block_Start_DB) ||
                (statement.Operation == AwlOperator.Block_Start_SDB) ||
                (statement.Operation == AwlOperator.Block_End) ||
                (statement.Operation == AwlOperator.Block_End_AS))
            {
                // Labels on block markers and NOPs still have to be recorded, otherwise jumps to
                // them would find no label.
                if (statement.HasLabel())
                {
                    ProcessLabel();
                }

                return true;
            }

            //The statement should be a valid open bracket operation, but we need a number to add different levels for every open bracket
            if (statement.IsOpenBracketOperation() && m_StatementLevelInfoManager.IsBracketStackDepthExceeded())
            {
                // The maximum number of open brackets of 32x exceeded.
                m_ErrorLogger.LogError(statement, BlockLogicError.TooManyOpenBracketsInStlDetected, statement.UId);
                // Stops processing before any level is added, so the level stacks never go past
                // their depth limit.
                return false;
            }

            // Levels must be set before the OR-chain state is updated. ConfigureLevelInfoManager
            // reads m_InOrChain as it was for the previous statement.
            ConfigureLevelInfoManager(statement);

            // calculate if statement is in OR-Chain (Checks are only necessary in OR-Chain)
            m_InOrChain = m_AndBeforeOrManager.CalculateAndBeforeOR(statement);
            // calculate if the statement is a break of an OR-Chain. This statement also belongs to the OR-Chain.
            m_IsOrBreakingJumpConstruct = m_AndBeforeOrManager.LastManagedJumpWasInOR;

            if (statement.IsJump())
            {
                // A jump without a resolvable target ends analysis of this statement, and its
                // label is never processed.
                bool toContinue = ProcessJump();
                if (!toContinue)
                {
                    return false;
                }
            }

            // A statement can be both a jump and a label. The jump is handled first, so the label
            // sees the jump's own bookkeeping.
            if (statement.HasLabel())
            {
                ProcessLabel();
            }

            // PreAnalysis is active when a label is seen. This way, we can check statements after a label before we find the jump constructs which are influenced in the label.
            if (m_AnalyzeStatementsAfterLabel)
            {
                // The operation's allowed state is looked up twice. An operation that is neither
                // Allowed nor Forbidden leaves the pre-analysis flag set, so the next statement is
                // checked as well.
                if (OperationFollowingLabelAllowedStates.GetOperationAllowedState((statement.Operation)) == OperationAllowedState.Allowed)
                {
                    ClearError();
                }
                else if (OperationFollowingLabelAllowedStates.GetOperationAllowedState((statement.Operation)) == OperationAllowedState.Forbidden)
                {
                    // Information from DataflowAnalysis
                    IRegisterAnalysisResultsProvider analysis = RegisterAnalysisResultsProvider;
                    DefinitionState operationNFLState = analysis.GetNFLState(m_UniqueStatement); // has analysis used a register before writing before this STL statement? - ambiguous vs. defined
                    RLODefinitionState operationRLOState = analysis.GetRLOState(m_UniqueStatement);
                    DefinitionState operationNFLStateNonLinear = analysis.GetNFLStateNonLinear(m_UniqueStatement);
                    RLODefinitionState operationRLOStateNonLinear = analysis.GetRLOStateNonLinear(m_UniqueStatement);

                    // Information from internal LinearAnalysis
                    bool linearOperationNFLState = m_NFLManager.PreviousNFL;
                    // True only for Defined. Ambiguous and Undefined both map to false.
                    bool analyzerDetectedNFLFitsToInstruction = operationNFLState == DefinitionState.Defined; // has analysis detected Defined? - 0/0

                    // The analyzer says NFL is not yet defined here, so no jump carries a partial
                    // logic result into this statement.
                    if (operationNFLState == DefinitionState.Undefined)
                    {
                        ClearError();
                    }
                    // If Analyzer tells us, NFL could be defined or undefined we need a closer look
                    else if (operationNFLState == DefinitionState.Ambiguous)
                    {
                        // A defined or possibly defined NFL on a non-linear path means a jump
                        // brings in an open logic chain.
                        if ((operationNFLStateNonLinear == DefinitionState.Defined) || (operationNFLStateNonLinear == DefinitionState.Ambiguous))
                        {
                            GenerateError();
                        }
                        else if (IsRLOFittingToInstruction(statement, operationRLOStateNonLinear) && (operationNFLStateNonLinear == DefinitionState.Undefined))
                        {
                            // Uses the bracket details saved at the last label, because
                            // m_BracketLevelInfoDetails may since have been overwritten by a later
                            // jump.
                            LevelInfoDetails jump = m_BracketLevelInfoManager.LevelInfoDetailsAtLabel;
                            string jumpLevel = jump.JumpStatementLevel;
                            string labelLevel = jump.LabelStatementLevel;
                            // check if the level was correct for the jumps from the other path (before this label)
                            if (m_InOrChain || m_BracketLevelInfoManager.IsLevelInfoDifferent(jumpLevel, labelLevel))
                            {
                                GenerateError();
                            }
                            else
                            {
                                ClearError();
                            }
                        }
                        else
                        {
                            GenerateError();
                        }
                    }
                    else
                    {
                        // additional check for 'A DB5.DBX108.0' statement in test case 22 to avoid false positive.
                        if ((operationNFLState == DefinitionState.Undefined || operationNFLState == DefinitionState.Defined) && linearOperationNFLState == analyzerDetectedNFLFitsToInstruction)
                        {
                            // Without a known jump level there is nothing to compare, so the error
                            // state is left as it is.
                            if (m_StatementLevelInfoDetails.IsJumpStatementLevelAvailable())
                            {
                                if (m_StatementLevelInfoDetails.IsLeadingLevelInfoDifferent() || m_InOrChain)
                                {
                                    GenerateError();
                                }
                                else
                                {
                                    ClearError();
                                }
                            }
                        }
                        else if (operationNFLState == DefinitionState.Undefined || operationNFLState == DefinitionState.Defined)
                        {
                            // This is exactly the case where the linear NFL and the analyzer
                            // disagree. The RLO state decides whether the instruction still yields
                            // the same result.
                            if ((linearOperationNFLState && !analyzerDetectedNFLFitsToInstruction) ||
                                (!linearOperationNFLState && analyzerDetectedNFLFitsToInstruction))
                            {
                                if (!IsRLOFittingToInstruction(statement, operationRLOState))
                                {
                                    GenerateError();
                                }
                                else
                                {
                                    ClearError();
                                }
                            }
                        }
                    }
                }
            }

            // we have to search for the "illegal OR-pattern"
            if (m_InOrChain || m_IsOrBreakingJumpConstruct)
            {
                // JPN and JRT break an OR-Chain
                if (statement.IsORUsingOrBreakingInstruction() && !statement.IsAndBeforeOrStatement())
                {
                    // A labelled OR-breaking statement is registered before the sub-level is
                    // removed, so jumps to its label compare against the inner level.
                    if (statement.HasLabel())
                    {
                        if (!m_StatementLevelInfoManager.ContainsStatement(m_UniqueStatement))
                        {
                            m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);
                        }
                        m_StatementLevelInfoManager.RemoveSubLevel();
                    }
                    else
                    {
                        m_StatementLevelInfoManager.RemoveSubLevel();

                        string statementLevelInfo = m_StatementLevelInfoManager.GetStatementLevelInfo(m_UniqueStatement);
                        bool containsStatement = m_StatementLevelInfoManager.ContainsStatement(m_UniqueStatement);
                        // The check on a length of 6 compares the length of the level string
                        // itself; the code carries no meaning for the value. A statement that is
                        // already known with a different length is added again after the sub-level
                        // is removed.
                        if (!containsStatement || (statementLevelInfo.Length != 6))
                        {
                            m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);
                        }
                    }
                }
            }

            return true;
        }

        public void AddCompileUnit(ICompileUnit compileUnit)
        {
            m_LevelInfoDataCollector.AddCompileUnit(compileUnit);
        }

        /// <summary>
        /// Maps label UIds to statements for one reference id, so jumps can later be resolved to
        /// their labels.
        /// </summary>
        public void AddStatementsToRefId(int refId, IList<IBaseStatement> statements)
        {
            if (statements == null)
            {
                throw new ArgumentNullException("statements");
            }

            IDictionary<int, UniqueStatementId> idToStatement = CreateIdToStatementDictionary(statements);
            m_LevelInfoDataCollector.AddStatementsToRefId(refId, idToStatement);
        }

        public bool IsBracketStackDepthExceeded()
        {
            return m_StatementLevelInfoManager.IsBracketStackDepthExceeded();
        }

        public bool IsJumpOverBrackets(UniqueStatementId jumpStatement)
        {
            return m_BracketLevelInfoManager.IsJumpOverBrackets(jumpStatement);
        }

        public bool IsJumpAllowed(UniqueStatementId jumpStatement, UniqueStatementId labelStatement)
        {
            return m_StatementLevelInfoManager.IsJumpAllowed(jumpStatement, labelStatement);
        }

        public bool IsJumpResettingNFL(UniqueStatementId jumpStatement)
        {
            return m_StatementLevelInfoManager.IsJumpResettingNFL(jumpStatement);
        }

        public bool IsStatementInORChain(UniqueStatementId statement)
        {
            return m_AndBeforeOrManager.IsStatementInOR(statement);
        }

        public bool AnalyzeStatementsAfterLabel()
        {
            return m_AnalyzeStatementsAfterLabel;
        }

        public bool GetNFLStateAtLabel(UniqueStatementId labelStatement)
        {
            return m_LevelInfoDataCollector.GetNFLStateAtLabel(labelStatement);
        }

        public ICompileUnit GetCompileUnitByRefId(int refId)
        {
            return m_LevelInfoDataCollector.GetCompileUnitByRefId(refId);
        }

        public ICollection<UniqueStatementId> GetJumpsOverBrackets()
        {
            return m_BracketLevelInfoManager.JumpsOverBrackets;
        }

        public IDictionary<UniqueStatementId, UniqueStatementId> GetJumpsAndLabels()
        {
            return m_LevelInfoDataCollector.GetJumpsAndLabels();
        }

        public UniqueStatementId GetLabelToJump(UniqueStatementId jumpStatement)
        {
            return m_LevelInfoDataCollector.GetLabelToJump(jumpStatement);
        }

        public void RemoveJumpFromLabel(UniqueStatementId jumpStatement)
        {
            m_LevelInfoDataCollector.RemoveJumpFromLabel(jumpStatement);
        }

        /// <summary>
        /// Exposes the shared collector instance rather than a copy, so callers see and change the
        /// same critical jump list.
        /// </summary>
        public ICriticalJumpsCollector CriticalJumpsCollector()
        {
            return m_CriticalJumpsCollector;
        }

        public ILevelInfoDebugOutputter LevelInfoDebugOutputter()
        {
            return m_LevelInfoDebugOutputter;
        }

        /// <summary>
        /// Records the level details for a jump and its target label, and marks the jump critical
        /// when it reaches into or out of an OR-chain or across levels. Returns false only when the
        /// first operand has no target.
        /// </summary>
        private bool ProcessJump()
        {
            // A jump is expected to carry its target label as operand zero.
            IReference targetLabelReference = m_UniqueStatement.Statement.Operands[0];
            if (targetLabelReference?.Operand == null)
            {
                return false;
            }

            // The jump is registered before its label is looked up, so GetLabelToJump can resolve
            // it below.
            m_LevelInfoDataCollector.StoreXRefLabelToJump(m_UniqueStatement);

            // Store numbers for statements before jumps and labels according to different LevelInfoManagers.
            m_StatementLevelInfoDetails.JumpStatement = m_UniqueStatement;
            m_StatementLevelInfoDetails.JumpStatementLevel = m_StatementLevelInfoManager.GetStatementLevelInfo(m_UniqueStatement);
            // For a forward jump the label may not be known yet. The returned id can then have a
            // null Statement and an empty level string, and the checks below test for both.
            m_StatementLevelInfoDetails.LabelStatement = m_LevelInfoDataCollector.GetLabelToJump(m_UniqueStatement);
            m_StatementLevelInfoDetails.LabelStatementLevel = m_StatementLevelInfoManager.GetStatementLevelInfo(m_StatementLevelInfoDetails.LabelStatement);

            m_BracketLevelInfoDetails.JumpStatement = m_UniqueStatement;
            m_BracketLevelInfoDetails.JumpStatementLevel = m_BracketLevelInfoManager.GetStatementLevelInfo(m_UniqueStatement);
            m_BracketLevelInfoDetails.LabelStatement = m_LevelInfoDataCollector.GetLabelToJump(m_UniqueStatement);
            m_BracketLevelInfoDetails.LabelStatementLevel = m_BracketLevelInfoManager.GetStatementLevelInfo(m_BracketLevelInfoDetails.LabelStatement);

            UniqueStatementId labelStatement = m_LevelInfoDataCollector.GetLabelToJump(m_UniqueStatement);
            bool uncriticalLabel = m_CriticalLabelsCollector.IsLabelUncritical(labelStatement);
            // An uncritical label has no RLO-influencing statement in front of it, so the jump is
            // dropped from that label's list instead of being tracked.
            if (!uncriticalLabel)
            {
                m_CriticalLabelsCollector.AddCriticalLabel(labelStatement);
            }
            else
            {
                // uncritical label -> no statement which could influence this jump -> not even the default NFL could be passed
                m_LevelInfoDataCollector.RemoveJumpFromLabel(m_UniqueStatement);
            }

            // We have to find Statements that can jump into an OR-Chain before the OR-Chain and then jumps into the OR-Chain.
            if (labelStatement.Statement.IsAndBeforeOrStatement())
            {
                if (m_LevelInfoDataCollector.HasLabelSeen(labelStatement))
                {
                    m_StatementLevelInfoManager.AddToListOfJumpsBeforeORLabel(m_UniqueStatement);
                }
            }

            CheckJumpForBracketError(m_UniqueStatement);

            // We don't need to analyze the options below if we find an illegal OR-Construct
            if (m_InOrChain || m_IsOrBreakingJumpConstruct)
            {
                UniqueStatementId referenceLabel = m_StatementLevelInfoDetails.LabelStatement;
                // A forward jump in an OR-chain has no label yet, but it is still critical, so it
                // is recorded right away.
                if (referenceLabel.Statement == null)
                {
                    // If we have no reference-label we still have to mark this OR-Jump as critical
                    m_CriticalJumpsCollector.AddJump(m_UniqueStatement);
                    m_LevelInfoDataCollector.StoreXRefLabelToJump(m_UniqueStatement);
                    GenerateError();
                }
                else
                {
                    DefinitionState labelNFLState = RegisterAnalysisResultsProvider.GetNFLState(referenceLabel);
                    // A definite NFL at the label, a label inside an OR-chain, or a jump that
                    // leaves an OR each make the OR jump critical.
                    if (labelNFLState == DefinitionState.Defined ||
                        labelNFLState == DefinitionState.Undefined ||
                        m_AndBeforeOrManager.IsStatementInOR(referenceLabel) ||
                        m_AndBeforeOrManager.LastManagedJumpWasInOR)
                    {
                        m_CriticalJumpsCollector.AddJump(m_UniqueStatement);
                        m_LevelInfoDataCollector.StoreXRefLabelToJump(m_UniqueStatement);
                        GenerateError();
                    }
                }
            }

            // If we are not in an OR-Chain, we can simply check the levels and RLO passed to the label
            string leadingStatementLevelForLabelStatement = m_StatementLevelInfoManager.GetStatementLevelInfo(m_StatementLevelInfoDetails.LabelStatement);
            // Runs only for a known label outside an OR-chain, when IsLevelInfoDifferent reports
            // the two levels as not different. If the strings still differ, the jump still lands
            // on a different statement level.
            if (!string.IsNullOrEmpty(leadingStatementLevelForLabelStatement) &&
                !m_StatementLevelInfoManager.IsLevelInfoDifferent(m_StatementLevelInfoDetails.JumpStatementLevel, leadingStatementLevelForLabelStatement) &&
                !m_InOrChain)
            {
                if (!m_StatementLevelInfoDetails.JumpStatementLevel.Equals(leadingStatementLevelForLabelStatement))
                {
                    // We have a critical level and RLO state. But if the label is uncritical, then there is no need for reporting an error
                    UniqueStatementId jumpDestination = m_StatementLevelInfoDetails.LabelStatement;
                    if (!m_CriticalLabelsCollector.IsLabelUncritical(jumpDestination))
                    {
                        m_CriticalJumpsCollector.AddJump(m_UniqueStatement);
                        GenerateError();
                    }
                    else
                    {
                        DefinitionState operationNFLState = RegisterAnalysisResultsProvider.GetNFLState(m_UniqueStatement);

                        // Find critical constructs which are jumping into a label and have no statement which influences the RLO. Evaluation of default values for inputs of called FCs.
                        if ((operationNFLState == DefinitionState.Ambiguous || m_UniqueStatement.Statement.HasLabel())
                            && RegisterAnalysisResultsProvider.GetRLOStateNonLinear(jumpDestination) == RLODefinitionState.Defined1)
                        {
                            m_CriticalJumpsCollector.AddJump(m_UniqueStatement);
                            GenerateError();
                        }
                    }
                }
                else
                {
                    ClearError();
                }
            }

            // If we are not in an OR-Chain, we can simply check the levels for brackets
            string leadingBracketLevelInfoForLabelStatement = m_BracketLevelInfoManager.GetStatementLevelInfo(m_StatementLevelInfoDetails.LabelStatement);
            // Runs the same bracket comparison as CheckJumpForBracketError, but skips it inside an
            // OR-chain. A jump may be added twice; duplicate handling depends on
            // AddJumpOverBracket.
            if (!string.IsNullOrEmpty(leadingBracketLevelInfoForLabelStatement) &&
                m_BracketLevelInfoManager.IsLevelInfoDifferent(m_BracketLevelInfoDetails.JumpStatementLevel, leadingBracketLevelInfoForLabelStatement) &&
                !m_InOrChain)
            {
                // create a list of all jumps which jump over brackets
                m_BracketLevelInfoManager.AddJumpOverBracket(m_UniqueStatement);
            }

            return true;
        }

        /// <summary>
        /// Records the label and flags every jump already seen to it as critical. Pre-analysis is
        /// switched on so the statements after the label decide whether those jumps are real
        /// errors.
        /// </summary>
        private void ProcessLabel()
        {
            // Store id of the Xref-position of every jump to this label.
            m_LevelInfoDataCollector.StoreXRefJumpsToLabel(m_UniqueStatement);

            // Store RLO information of the previous final statement.
            m_LevelInfoDataCollector.AddNFLStateAtLabel(m_UniqueStatement, m_NFLManager.PreviousNFL);

            // Check if we find a jump which jumps to the label equal to the jump we are processing at the moment (not yet added) or the statement before the label is a jump.
            if (m_LevelInfoDataCollector.AreJumpsToLabelExisting(m_UniqueStatement) || m_UniqueStatement.Statement.IsJump())
            {
                // If we find Jumps leading to a Label, we have to enable Analysis of Statements after a Label for detecting illegal OR-Constructs.
                // Otherwise we know, that we already found known error constructs.
                m_AnalyzeStatementsAfterLabel = true;
            }

            // If we find a Jump leading to a label before the label, we set critical flag for all statements found in the list
            IList<UniqueStatementId> foundJumps = m_LevelInfoDataCollector.GetJumpsToLabel(m_UniqueStatement);
            foreach (UniqueStatementId jump in foundJumps)
            {
                m_CriticalJumpsCollector.AddJump(jump);
            }

            // Critical label are needed for uncritical jumps without statements which influences the RLO. Evaluation of default values for inputs of called FCs.
            m_CriticalLabelsCollector.AddPotentiallyCriticalLabel(m_UniqueStatement);

            // Store numbers for statements before jumps and labels according to different LevelInfoManagers.
            m_StatementLevelInfoDetails.JumpStatement = m_LevelInfoDataCollector.GetLastJumpToLabel(m_UniqueStatement);
            m_StatementLevelInfoDetails.JumpStatementLevel = m_StatementLevelInfoManager.GetStatementLevelInfo(m_StatementLevelInfoDetails.JumpStatement);
            m_StatementLevelInfoDetails.LabelStatement = m_UniqueStatement;
            m_StatementLevelInfoDetails.LabelStatementLevel = m_StatementLevelInfoManager.GetStatementLevelInfo(m_StatementLevelInfoDetails.LabelStatement);

            m_BracketLevelInfoDetails.JumpStatement = m_LevelInfoDataCollector.GetLastJumpToLabel(m_UniqueStatement);
            // The bracket jump level is looked up with the jump from the statement details, which
            // is the same jump as in m_BracketLevelInfoDetails.
            m_BracketLevelInfoDetails.JumpStatementLevel = m_BracketLevelInfoManager.GetStatementLevelInfo(m_StatementLevelInfoDetails.JumpStatement);
            m_BracketLevelInfoDetails.LabelStatement = m_UniqueStatement;
            m_BracketLevelInfoDetails.LabelStatementLevel = m_BracketLevelInfoManager.GetStatementLevelInfo(m_StatementLevelInfoDetails.LabelStatement);

            CheckLabelForBracketError(m_UniqueStatement);

            // save branchDetails for label, because they are overwritten by the next jump
            m_BracketLevelInfoManager.LevelInfoDetailsAtLabel = new LevelInfoDetails
            {
                JumpStatement = m_BracketLevelInfoDetails.JumpStatement,
                JumpStatementLevel = m_BracketLevelInfoDetails.JumpStatementLevel,
                LabelStatement = m_BracketLevelInfoDetails.LabelStatement,
                LabelStatementLevel = m_BracketLevelInfoDetails.LabelStatementLevel
            };
        }

        // This method is called only for tests
        private void CollectDebugOutput()
        {
            IRegisterAnalysisResultsProvider analysis = RegisterAnalysisResultsProvider;
            // Register state from Data-Flow-Analysis
            DefinitionState operationNFLState = analysis.GetNFLState(m_UniqueStatement); // has analysis used a register before writing before this STL statement? - ambiguous vs. defined
            RLODefinitionState operationRLOState = analysis.GetRLOState(m_UniqueStatement);
            RLODefinitionState operationRLOStateNonLinear = analysis.GetRLOStateNonLinear(m_UniqueStatement);

            // Register state from intern analysis
            bool linearOperationNFLState = m_NFLManager.PreviousNFL;
            bool analyzerOperationNFLState = operationNFLState == DefinitionState.Defined; // has analysis detected Defined? - 0/0
            bool rloDefinitionState = operationRLOState == RLODefinitionState.Defined1;
            bool rloDefinitionOnNonLinearPathState = operationRLOStateNonLinear == RLODefinitionState.Defined1;

            LevelInfoStates levelInfoStates = new LevelInfoStates()
            {
                StlStatement = m_UniqueStatement,
                StatementLevelInfo = m_StatementLevelInfoManager.GetStatementLevelInfo(m_UniqueStatement),
                BracketLevelInfo = m_BracketLevelInfoManager.GetStatementLevelInfo(m_UniqueStatement),
                NflState = operationNFLState,
                RloDefinitionState = operationRLOState,
                LinearOperationNflState = linearOperationNFLState,
                AnalyzerOperationNFLState = analyzerOperationNFLState,
                IsRloDefined1 = rloDefinitionState,
                LevelInfoDifferent = m_StatementLevelInfoManager.IsLevelInfoDifferent(
                    m_StatementLevelInfoManager.GetStatementLevelInfo(m_UniqueStatement),
                    m_StatementLevelInfoManager.GetStatementLevelInfo(m_LevelInfoDataCollector.GetLabelToJump(m_UniqueStatement))),
                IsRLODefined1OnNonLinearPath = rloDefinitionOnNonLinearPathState
            };

            m_LevelInfoDebugOutputter.AddStatementStateInfo(levelInfoStates);
        }

        /// <summary>
        /// Adds the jump to the jumps-over-brackets list when its bracket level differs from its
        /// label's. This only works once the label is known, that is for backward jumps.
        /// </summary>
        private void CheckJumpForBracketError(UniqueStatementId jumpStatement)
        {
            UniqueStatementId labelStatement = m_LevelInfoDataCollector.GetLabelToJump(jumpStatement);
            string jumpLevelInfo = m_BracketLevelInfoManager.GetStatementLevelInfo(jumpStatement);
            string labelLevelInfo = m_BracketLevelInfoManager.GetStatementLevelInfo(labelStatement);

            if (string.IsNullOrEmpty(labelLevelInfo))
            {
                // We don't need handling of errors in OR-Construct for bracket jumps.
                // Jumps to labels after the OR-Construct (break in OR-Construct) are no errors in respect to brackets.
                return;
            }

            if (m_BracketLevelInfoManager.IsLevelInfoDifferent(jumpLevelInfo, labelLevelInfo))
            {
                m_BracketLevelInfoManager.AddJumpOverBracket(jumpStatement);
            }
        }

        /// <summary>
        /// Handles forward jumps once their label is reached. Jumps without a bracket level are
        /// skipped.
        /// </summary>
        private void CheckLabelForBracketError(UniqueStatementId labelStatement)
        {
            IList<UniqueStatementId> foundJumps = m_LevelInfoDataCollector.GetJumpsToLabel(labelStatement);
            foreach (UniqueStatementId jump in foundJumps)
            {
                string jumpLevelInfo = m_BracketLevelInfoManager.GetStatementLevelInfo(jump);
                string labelLevelInfo = m_BracketLevelInfoManager.GetStatementLevelInfo(labelStatement);

                if (!string.IsNullOrEmpty(jumpLevelInfo) && m_BracketLevelInfoManager.IsLevelInfoDifferent(jumpLevelInfo, labelLevelInfo))
                {
                    m_BracketLevelInfoManager.AddJumpOverBracket(jump);
                }
            }
        }

        /// <summary>
        /// Confirms the pending critical jumps. Each one gets a random level, so it can never match
        /// any label level in later comparisons. Then the pending state is reset and pre-analysis
        /// ends.
        /// </summary>
        private void GenerateError()
        {
            // turn off PreAnalysis
            m_AnalyzeStatementsAfterLabel = false;

            // add error for all Xrefs of Labels connected with the found jump(s)
            foreach (UniqueStatementId jump in m_CriticalJumpsCollector.CriticalJumps)
            {
                // Get given jump-instruction reference to change its levelInfo.
                UniqueStatementId stl = m_LevelInfoDataCollector.GetStatementByID(jump.SectionId, jump.StatementUid);

                // A critical jump whose id cannot be resolved still has its cross reference
                // stored, but its level stays the same.
                if (stl.Statement != null)
                {
                    m_StatementLevelInfoManager.AddStatementWithRandomLevel(stl);
                }

                m_LevelInfoDataCollector.StoreXRefLabelToJump(stl);
            }

            // Clear list of critical jumps
            m_CriticalJumpsCollector.ClearCriticalJumps();
            m_CriticalLabelsCollector.ClearPotentiallyCriticalLabels();
        }

        /// <summary>
        /// Ends pre-analysis without reporting anything. Inside an OR-chain the pending jumps stay
        /// until the chain is broken, since a later statement may still prove them critical.
        /// </summary>
        private void ClearError()
        {
            // turn off pre analysis
            m_AnalyzeStatementsAfterLabel = false;

            // only clear jump state if it is not one in an OR-Context
            if (!m_InOrChain || m_UniqueStatement.Statement.IsORUsingOrBreakingInstruction())
            {
                // Set labels uncritical so they are not falsely marked for new found jumps.
                m_CriticalLabelsCollector.SetPotentiallyCriticalLabelsUncritical();
                RemoveJumpsFromPossibleErrorList();
            }
        }

        private void RemoveJumpsFromPossibleErrorList()
        {
            foreach (UniqueStatementId jump in m_CriticalJumpsCollector.CriticalJumps)
            {
                m_LevelInfoDataCollector.RemoveJumpFromLabel(jump);
            }

            // Clear List of critical jumps
            m_CriticalJumpsCollector.ClearCriticalJumps();
        }

        /// <summary>
        /// True when the RLO state makes this operation give the same result whether or not the
        /// logic chain is new: A, AN, FP and FN with RLO 1, or an O-type or X-type operation with
        /// RLO 0. An O that opens an AND-before-OR chain does not count.
        /// </summary>
        private static bool IsRLOFittingToInstruction(IAwlStatement statement, RLODefinitionState rloState)
        {
            if ((((statement.Operation == AwlOperator.A) ||
                  (statement.Operation == AwlOperator.AN) ||
                  (statement.Operation == AwlOperator.FP) ||
                  (statement.Operation == AwlOperator.FN)) &&
                 (rloState == RLODefinitionState.Defined1)) ||
                (((statement.Operation == AwlOperator.O) &&
                  (statement.IsAndBeforeOrStatement() == false)) ||
                 (statement.Operation == AwlOperator.ON) ||
                 (statement.Operation == AwlOperator.OP) ||
                 (statement.Operation == AwlOperator.ON_Backslash) ||
                 (statement.Operation == AwlOperator.X) ||
                 (statement.Operation == AwlOperator.XN) ||
                 (statement.Operation == AwlOperator.XOP) ||
                 (statement.Operation == AwlOperator.XON)) &&
                (rloState == RLODefinitionState.Defined0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates both level trackers for the current statement before any OR state is computed.
        /// Labelled brackets are registered in the bracket tracker, so jumps to them count as
        /// crossing the bracket.
        /// </summary>
        private void ConfigureLevelInfoManager(IAwlStatement statement)
        {
            // Because in OR-Constructs the number of free levels is reduced and we analyze Operations in analyze-methods which are not aware of this reduce, we have to increment the levels again if we are in the different parts of the OR-Chain.
            bool isAndBeforeOrStatement = statement.IsAndBeforeOrStatement();

            // Operations that write NFL 0 start a new chain, so the level counter is reset to its
            // minimum.
            bool isSetBinOperationSpecialCase = NFLStates.GetNFLState(statement.Operation) == NFLState.Write_0;

            // Special treatment is needed for all statements which influences the RLO without belonging to the OR-Chain.
            // NSTL_Core_TEST_0118_0021020
            if (statement.IsOpenBracketOperation())
            {
                m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);
                m_StatementLevelInfoManager.AddSubLevel();

                // If we find a open bracket with a label attached, we have to consider that jumps which lead to this label will jump over this open bracket
                if (statement.HasLabel())
                {
                    m_BracketLevelInfoManager.AddStatement(m_UniqueStatement);
                    m_BracketLevelInfoManager.RestoreMaximumLevelCounter();
                    m_BracketLevelInfoManager.AddSubLevel();
                }
                else
                {
                    m_BracketLevelInfoManager.RestoreMaximumLevelCounter();
                    m_BracketLevelInfoManager.AddSubLevel();
                }
            }
            else if (statement.IsClosingBracketOperation())
            {
                // If a closing bracket has a label attached, we have to add a statement before we remove the sub-level to respect NFL-States of other jumps passing this statement.
                if (statement.HasLabel())
                {
                    // The labelled statement is registered before the sub-level is removed, so
                    // jumps to it keep the inner level.
                    m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);
                    m_StatementLevelInfoManager.RemoveSubLevel();

                    // If we find a closed bracket with a label attached, we have to consider that jumps which lead to this label will jump over this closed bracket
                    m_BracketLevelInfoManager.AddStatement(m_UniqueStatement);
                    m_BracketLevelInfoManager.RemoveSubLevel();
                    m_BracketLevelInfoManager.RestoreMinimumLevelCounter();
                }
                else
                {
                    m_StatementLevelInfoManager.RemoveSubLevel();
                    // Inside an OR-chain the chain's own sub-level is closed together with the
                    // bracket.
                    if (m_InOrChain)
                    {
                        m_StatementLevelInfoManager.RemoveSubLevel();
                    }
                    m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);

                    m_BracketLevelInfoManager.RemoveSubLevel();
                    m_BracketLevelInfoManager.RestoreMinimumLevelCounter();
                }
            }
            else if (isSetBinOperationSpecialCase)
            {
                if (statement.HasLabel())
                {
                    m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);
                    m_StatementLevelInfoManager.RestoreMinimumLevelCounter();

                    m_BracketLevelInfoManager.AddStatement(m_UniqueStatement);
                    m_BracketLevelInfoManager.RestoreMinimumLevelCounter();
                }
                else
                {
                    m_StatementLevelInfoManager.RestoreMinimumLevelCounter();
                    // Without a label the counter is reset first, so the statement gets the new
                    // minimum level.
                    m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);

                    // Add jumps into bracket level manager for checks with or without OR construct
                    if (statement.IsJump())
                    {
                        m_BracketLevelInfoManager.AddStatement(m_UniqueStatement);
                    }
                }
            }
            else if (m_NFLManager.NFLChanged && !isAndBeforeOrStatement)
            {
                m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);
                m_StatementLevelInfoManager.RestoreMaximumLevelCounter();

                if (statement.IsJump() || statement.HasLabel())
                {
                    m_BracketLevelInfoManager.AddStatement(m_UniqueStatement);
                }
            }
            else if (isAndBeforeOrStatement)
            {
                // A new AND-before-OR part inside an OR-chain closes the previous part's sub-level
                // and moves to the next level, so the parts are numbered apart.
                if (m_InOrChain)
                {
                    m_StatementLevelInfoManager.RemoveSubLevel();
                    m_StatementLevelInfoManager.IncrementCurrentStatementLevel();
                }

                m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);
                m_StatementLevelInfoManager.AddSubLevel();

                if (statement.HasLabel())
                {
                    m_BracketLevelInfoManager.AddStatement(m_UniqueStatement);
                }
            }
            else
            {
                m_StatementLevelInfoManager.AddStatement(m_UniqueStatement);

                if (statement.IsJump() || statement.HasLabel())
                {
                    m_BracketLevelInfoManager.AddStatement(m_UniqueStatement);
                }
            }
        }

        /// <summary>
        /// Maps the label UId of each statement to the statement. For recheck statements it also
        /// maps their own UId and the UId of their label operand. Adding a duplicate key throws
        /// ArgumentException.
        /// </summary>
        private static IDictionary<int, UniqueStatementId> CreateIdToStatementDictionary(IEnumerable<IBaseStatement> statements)
        {
            Dictionary<int, UniqueStatementId> idToStatement = new Dictionary<int, UniqueStatementId>();
            foreach (IBaseStatement baseStatement in statements)
            {
                // A statement that is not an AwlStatement becomes a null inside the id, which
                // GetJumpLabelUId turns into -1.
                UniqueStatementId stl = new UniqueStatementId(baseStatement as Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement.AwlStatement);
                int labelUId = GetJumpLabelUId(stl);
                if (labelUId > -1)
                {
                    idToStatement.Add(labelUId, stl);
                }
                else if (baseStatement is Siemens.Welrator.PlcLanguages.BlockLogic.STL.Recheck.RecheckAwlStatement)
                {
                    var label = baseStatement.Operands[0];
                    if (label != null)
                    {
                        // check whether label is referenced
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel olabel = label.Operand as
                                                                                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel;
                        if (olabel != null && olabel.Locations != null)
                        {
                            foreach (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation loc in olabel.Locations)
                            {
                                // Adds for the first matching location only; later matches keep
                                // the existing entry.
                                if (loc.AccessKind == Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.LabelRefFromRecheck &&
                                    !idToStatement.ContainsKey(label.UId))
                                {
                                    idToStatement.Add(label.UId, stl);
                                }
                            }
                        }

                        if (!idToStatement.ContainsKey(baseStatement.UId))
                        {
                            // insert the label of the recheck blocks AWL source
                            // to the map: the Xref from these Labels replaces
                            // the Xref from all Labels of the original Block given from this position
                            // refer to BHBP_2234
                            idToStatement.Add(baseStatement.UId, stl);
                        }
                    }
                }
            }

            return idToStatement;
        }

        private static int GetJumpLabelUId(UniqueStatementId statement)
        {
            // Returns -1 for statements without a label and for operations in the boolean-result
            // range, so these are never keyed by label.
            if (statement.Statement?.Label == null ||
                (statement.Statement.Operation >= AwlOperator.A_BooleanResult_0_Start &&
                 statement.Statement.Operation <= AwlOperator.NOT_BooleanResult__usePlusOneBytewise))
            {
                return -1;
            }

            // it is a AwlReferenceLabel
            Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement.AwlReference stlLabel = statement.Statement.Label as Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement.AwlReference;
            if (stlLabel == null)
            {
                return -1;
            }

            return stlLabel.UId;
        }

        private IRegisterAnalysisResultsProvider m_RegisterAnalysisResultsProvider;
        private readonly Func<IRegisterAnalysisResultsProvider> m_RegisterAnalysisResultsProviderFactory;
        private readonly ICriticalJumpsCollector m_CriticalJumpsCollector;
        private readonly ILevelInfoDebugOutputter m_LevelInfoDebugOutputter;
        private UniqueStatementId m_UniqueStatement;
        private readonly NFLManager m_NFLManager;
        private readonly IBlockCheckErrorLogger m_ErrorLogger;
        private readonly AndBeforeOrManager m_AndBeforeOrManager;

        // collects all data related to levels according STL Or-Levels-Checks
        private readonly LevelInfoDataCollector m_LevelInfoDataCollector;
        private readonly CriticalLabelsCollector m_CriticalLabelsCollector;

        private readonly LevelInfoManager m_StatementLevelInfoManager;
        private readonly LevelInfoManager m_BracketLevelInfoManager;

        private readonly LevelInfoDetails m_StatementLevelInfoDetails;
        private readonly LevelInfoDetails m_BracketLevelInfoDetails;

        private bool m_AnalyzeStatementsAfterLabel;
        private bool m_InOrChain;
        private bool m_IsOrBreakingJumpConstruct;
    }
}
