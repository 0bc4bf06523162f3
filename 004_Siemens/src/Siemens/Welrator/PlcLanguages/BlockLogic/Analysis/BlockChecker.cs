/*
 * Runs data-flow analyses over a code block's control flow graph and reports register, status-word
 * and RLO misuse in its STL statements, plus FC outputs and return values that are never written.
 * The constructor resolves the compile context services, builds one graph with unreachable code
 * removed and runs the Nfl analysis once. PerformChecks then runs the register, DB-register and
 * RLO analyses on that same graph and walks their per-statement results in lockstep through a
 * composite enumerator, calling the Check methods for each code-relevant STL statement. The RLO
 * states gathered in that walk feed the interface-parameter analysis, so the walk must finish
 * first. A static entry point serves classic blocks without any graph analysis.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Analysis {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Extensions;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.InterfaceParameter;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Nfl;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Extension;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

    /// <summary>
    /// Each Check method logs its own error and returns false when it fails. PerformChecks combines
    /// the results with &amp;=, so every check still runs for every statement after an earlier one
    /// has failed.
    /// </summary>
    internal sealed class BlockChecker
    {
        /// <summary>
        /// Distinguishes the two data block register sets for the second IsPartiallyQualifiedAccess
        /// overload; the first overload maps a Register onto one of these through ToMc7RegisterSet.
        /// </summary>
        private enum RegisterSetConstants
        {
            DB,
            DI
        }

        private readonly IBlock m_Block;

        private readonly IBlockCheckErrorLogger m_errorLogger;

        /// <summary>
        /// Assigned only by GetDataBlockRegisterAnalysis and read in PerformChecks to build the
        /// DB-register iterator. It stays null until that analysis has run.
        /// </summary>
        private DefinitionCollector<PlusDBRegisterDefinition> m_dbRegisterDefinitionCollector;

        private readonly IBlockControlFlowGraph m_graph;

        /// <summary>
        /// Computed once in the constructor. It is used both by the per-statement walk, where it
        /// supplies the DefinitionState results, and by the LAD/FBD network check, which reads its
        /// section In/Out states and predecessors.
        /// </summary>
        private readonly IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<DefinitionState>> m_nflAnalyzedGraph;

        private readonly IStatementProvider m_StatementProvider;

        private readonly ISTLInstruction m_StlInstruction;

        public BlockChecker(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // Both services come from the block's language service, and a missing one is reported
            // as ArgumentException rather than a later null dereference.
            ICompileContext compileContext = block.GetLanguageService(typeof(ICompileContext)) as ICompileContext;
            if (compileContext == null)
            {
                throw new ArgumentException("Could not retrieve compile context from Code Block blockProxy!");
            }

            IBlockAnalysisCompileContextService blockAnalysisCompileContextService = compileContext.GetService<IBlockAnalysisCompileContextService>();
            if (blockAnalysisCompileContextService == null)
            {
                throw new ArgumentException("Could not retrieve IBlockAnalysisCompileContextService context from CompileContext!");
            }

            this.m_Block = block;
            this.m_errorLogger = new BlockCheckErrorLogger();
            this.m_StatementProvider = blockAnalysisCompileContextService.GetStatementProvider();
            var factory = blockAnalysisCompileContextService.GetControlFlowGraphFactory();
            this.m_StlInstruction = STLInstructionFactory.Create(AnalyzeTarget.Plus);

            // Every analysis in this class runs on this single graph. Because unreachable code is
            // removed, statements that can never execute are neither analysed nor reported.
            this.m_graph = factory.CreateGraphCompleteJumpAnalysis(UnreachableCodeAnalysis.Remove);
            // Must follow the assignment of m_graph, because GetNflRegisterAnalysis builds its
            // analyzer from that field.
            this.m_nflAnalyzedGraph = this.GetNflRegisterAnalysis();
        }

        /// <summary>
        /// Builds the register state at block entry: everything starts Defined, then registers the
        /// caller is not known to pass are marked Undefined. For an FC without implicit passing and
        /// with ClassicAreaSize 0, RLO, Accu1, Accu2, DB and DI all start Undefined. If
        /// ClassicAreaSize were non-zero, DI would stay Defined. An FB without implicit passing
        /// also gets DI Undefined, because HasSetInDBParam is false for non-FC blocks.
        /// </summary>
        private IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RegisterDefinitionState>> GetRegisterAnalysis()
        {
            var statements = this.m_Block.GetStatements(this.m_StatementProvider);
            var analyzer = RegisterDefinitionAnalyzerFactory.CreateAnalyzer(this.m_graph, statements, AnalyzeTarget.Plus);

            RegisterDefinitionStateBuilder initState;
            bool implicitRegisterPassing = PlusExpand.UsesImplicitRegisterPassing(this.m_Block as ICodeBlock);

            // With implicit register passing every register stays Defined. The only exception is
            // DI for a DB-type block, handled below.
            if (implicitRegisterPassing)
            {
                initState = new RegisterDefinitionStateBuilder(DefinitionState.Defined);
            }
            else
            {
                initState = new RegisterDefinitionStateBuilder(DefinitionState.Defined);
                initState.Set(Register.RLO, DefinitionState.Undefined);
                initState.Set(Register.Accu1, DefinitionState.Undefined);
                initState.Set(Register.Accu2, DefinitionState.Undefined);
                initState.Set(Register.DB, DefinitionState.Undefined);

                if (!this.HasSetInDBParam())
                {
                    initState.Set(Register.DI, DefinitionState.Undefined);
                }
            }

            // A DB-type block always starts with DI Undefined, whatever the passing mode.
            if (this.m_Block.Blocktype == BlockClass.DB)
            {
                initState.Set(Register.DI, DefinitionState.Undefined);
            }

            if (this.m_Block.Blocktype == BlockClass.FC && !this.HasSetInDBParam() && !implicitRegisterPassing)
            {
                initState.Set(Register.DI, DefinitionState.Undefined);
            }

            // The analyzer propagates this entry state through the graph and yields a before/after
            // register state per statement.
            var result = analyzer.Analyze(initState.Build());
            return result;
        }

        /// <summary>
        /// Runs the Nfl analysis from an Undefined entry state. Its per-statement DefinitionState
        /// is what CheckInvalidAccuOrRLOUsage fetches with GetCurrent&lt;DefinitionState&gt;, and
        /// its section In/Out states drive CheckInvalidRLOPassingToLADFBDNetwork.
        /// </summary>
        private IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<DefinitionState>> GetNflRegisterAnalysis()
        {
            var statements = this.m_Block.GetStatements(this.m_StatementProvider);
            var analyzer = NflAnalyzerFactory.CreateAnalyzer(this.m_graph, statements, AnalyzeTarget.Plus);

            var result = analyzer.Analyze(DefinitionState.Undefined);

            return result;
        }

        /// <summary>
        /// The RLO analysis starts Unknown at entry. PerformChecks stores its state before each STL
        /// statement so the interface-parameter analysis can use it.
        /// </summary>
        private IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RLODefinitionState>> GetRLORegisterAnalysis()
        {
            var statements = this.m_Block.GetStatements(this.m_StatementProvider);
            var analyzer = RLOAnalyzerFactory.CreateAnalyzer(this.m_graph, statements, AnalyzeTarget.Plus);

            var result = analyzer.Analyze(RLODefinitionState.Unknown);

            return result;
        }

        /// <summary>
        /// Besides returning the reaching-definitions solution, this stores the definitions
        /// collector in m_dbRegisterDefinitionCollector. PerformChecks needs that field to build
        /// the DB-register iterator.
        /// </summary>
        private IAnalyzedBlockControlFlowGraph<ReachingDefinitionsSolution<PlusDBRegisterDefinition>> GetDataBlockRegisterAnalysis()
        {
            var statements = this.m_Block.GetStatements(this.m_StatementProvider);
            this.m_dbRegisterDefinitionCollector = DBRegisterDefinitionsAnalyzerFactory.CreatePlusDefinitionsCollector(statements);
            var analyzer = ReachingDefinitionsAnalyzerFactory.CreateAnalyzer<PlusDBRegisterDefinition>(this.m_graph, statements, this.m_dbRegisterDefinitionCollector.Definitions);

            // Starts from an empty set, so no DB-register definition reaches the block entry.
            var result = analyzer.Analyze(new HashSet<PlusDBRegisterDefinition>());

            return result;
        }

        /// <summary>
        /// Tracks which output and return parameters have been written along each path. The
        /// collector builds a definition per writing statement, using the RLO state before each
        /// statement, looked up by compile unit RefID and statement Uid. It also supplies initial
        /// definitions that are seeded at entry. Any initial definition that still reaches the exit
        /// means that parameter was left unwritten on some path.
        /// </summary>
        private IAnalyzedBlockControlFlowGraph<ReachingDefinitionsSolution<InterfaceParameterDefinition>> GetInterfaceParameterAnalysis(IDictionary<SectionStatementId, RLODefinitionState> statementRLOStates)
        {
            var blockParameterCollector = new BlockParameterCollector(this.m_Block);

            var blockOutputParameter = blockParameterCollector.GetBlockOutputParameter();
            var blockReturnParameter = blockParameterCollector.GetBlockReturnParameter();

            var statements = this.m_Block.GetStatements(this.m_StatementProvider);
            var stlInterfaceParameterDefintionProvdier = new StlInterfaceParameterDefintionProvider(statementRLOStates);
            var interfaceParameterDefinitionCollector = new InterfaceParameterDefinitionCollector(statements, blockOutputParameter, blockReturnParameter, stlInterfaceParameterDefintionProvdier);
            var analyzer = new ReachingDefinitionsAnalyzer<InterfaceParameterDefinition>(this.m_graph, statements, interfaceParameterDefinitionCollector.Definitions);
            var result = analyzer.Analyze(new HashSet<InterfaceParameterDefinition>(interfaceParameterDefinitionCollector.InitialDefinitions));
            return result;
        }

        /// <summary>
        /// Finds the statement that last set the DB register before this one. It first looks at the
        /// set after the statement's transfer function and falls back to the section's In set when
        /// that is empty. When several definitions reach, the first in the HashSet's enumeration
        /// order is taken. The result is null when no definition reaches at all.
        /// </summary>
        private static IAwlStatement GetDBAccessStatement(AnalysisResult<HashSet<PlusDBRegisterDefinition>> definitionStatement)
        {
            var previousState = definitionStatement.TransferFunctionResult;
            if (!previousState.Any())
            {
                previousState = definitionStatement.Section.In;
            }

            if (previousState.Any() && previousState.First() != null)
            {
                return previousState.First().Statement.GetLanguageSpecificRepresentation<IAwlStatement>();
            }

            return null;
        }

        /// <summary>
        /// Returns the referenced block's name wrapped in double quotes for error text, so a DB
        /// named Tank becomes "Tank" with the quotes included. A null statement, an operand that is
        /// not an IDBBlock, or an unresolved block all give an empty string.
        /// </summary>
        private static string GetReferencedDBName(IBaseStatement referencedDBStatement)
        {
            var operand = referencedDBStatement?.Operands[0].Operand;
            var dbBlock = operand as IDBBlock;
            var referencedBlock = dbBlock?.GetBlockBL() as IBlock;
            if (referencedBlock != null)
            {
                return "\"" + referencedBlock.Name + "\"";
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the zero-based position of the unit among its parent's units, or -1 when the
        /// unit has no parent.
        /// </summary>
        private static int GetCompileUnitIndex(ICompileUnit unit)
        {
            var compileUnitParent = unit.Parent;
            if (compileUnitParent == null)
            {
                return -1;
            }

            return compileUnitParent.CompileUnits.IndexOf(unit);
        }

        /// <summary>
        /// Only registers that belong to the DB or DI register set can be partially qualified; all
        /// other registers give false.
        /// </summary>
        private bool IsPartiallyQualifiedAccess(AwlStatement stmt, Register register)
        {
            var registerSet = register.ToMc7RegisterSet();
            return registerSet switch
            {
                Mc7RegisterSet.DB => this.IsPartiallyQualifiedAccess(stmt, RegisterSetConstants.DB),
                Mc7RegisterSet.DI => this.IsPartiallyQualifiedAccess(stmt, RegisterSetConstants.DI),
                _ => false,
            };
        }

        /// <summary>
        /// Decides whether a statement depends on the currently opened DB or DI rather than naming
        /// its block. Without an operand this applies only to the OPEN forms: OPEN_DB counts for
        /// DB, and OPEN_DI counts for DI except in an FC. With an operand it depends on the
        /// operand's or the statement's range being CDB or CDI, matching the register asked about.
        /// </summary>
        private bool IsPartiallyQualifiedAccess(AwlStatement stmt, RegisterSetConstants register)
        {
            if (stmt.Operands[0] == null)
            {
                if (stmt.Operation == AwlOperator.OPEN_DB || stmt.Operation == AwlOperator.OPEN_DBIndirect)
                {
                    if (register == RegisterSetConstants.DB)
                    {
                        return true;
                    }
                }

                if (stmt.Operation == AwlOperator.OPEN_DI || stmt.Operation == AwlOperator.OPEN_DIIndirect)
                {
                    if (this.m_Block.Blocktype != BlockClass.FC && register == RegisterSetConstants.DI)
                    {
                        return true;
                    }

                    // In an FC an OPEN DI statement never counts as partially qualified here;
                    // CheckDIAllowed handles that case separately.
                    if (this.m_Block.Blocktype == BlockClass.FC)
                    {
                        this.m_Block.GetBlockAttribute(BlockAttribute.SetDeclaredInAV1OrAV2);
                        return false;
                    }
                }
            }
            else
            {
                IIdent operand = stmt.Operands[0].Operand;
                if (operand == null)
                {
                    return false;
                }

                // These access kinds are excluded before any range test, so they never count as
                // partially qualified.
                if (stmt.Access == AwlAccess.RegisterFrameIndirect || stmt.Access == AwlAccess.LocalLoadAndTransfer || stmt.Access == AwlAccess.AreaCrossingIndirect)
                {
                    return false;
                }

                if (operand is ISimpleAccess)
                {
                    ISimpleAccess simpleAccess = operand as ISimpleAccess;
                    // A simple access whose own range is the matching data block area counts, even
                    // for the PEEK/POKE forms excluded just below.
                    if ((simpleAccess.Range == OperandRange.CDB && register == RegisterSetConstants.DB) || (simpleAccess.Range == OperandRange.CDI && register == RegisterSetConstants.DI))
                    {
                        return true;
                    }

                    if (stmt.Operation == AwlOperator.PEEK_PARTIAL_DIRECT_LZD || stmt.Operation == AwlOperator.POKE_PARTIAL_DIRECT_LZD)
                    {
                        return false;
                    }

                    // Otherwise the statement's range decides, but only when the access is not
                    // Index-based.
                    if ((stmt.Access != AwlAccess.Index && (stmt.Range == OperandRange.CDB && register == RegisterSetConstants.DB || (stmt.Range == OperandRange.CDI && register == RegisterSetConstants.DI))))
                    {
                        return true;
                    }
                }
                else if (operand is IConstant || operand is IInterfaceAccess)
                {
                    // Constants and interface accesses have no range of their own, so only the
                    // statement's access and range are tested, with the same exclusions as above.
                    if (stmt.Operation == AwlOperator.PEEK_PARTIAL_DIRECT_LZD || stmt.Operation == AwlOperator.POKE_PARTIAL_DIRECT_LZD)
                    {
                        return false;
                    }

                    if ((stmt.Access != AwlAccess.Index && (stmt.Range == OperandRange.CDB && register == RegisterSetConstants.DB || (stmt.Range == OperandRange.CDI && register == RegisterSetConstants.DI))))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True only when the first operand resolves to a block that allows only symbolic access.
        /// Statements with no operands, or a null first operand, give false.
        /// </summary>
        private static bool IsAccessToOptimizedDataBlock(IBaseStatement stmt)
        {
            if (stmt.Operands.Length == 0)
            {
                return false;
            }

            var op = stmt.Operands[0]?.Operand;
            var dbBlock = op as IDBBlock;
            var referencedBlock = dbBlock?.GetBlockBL() as IBlock;
            return referencedBlock != null && referencedBlock.OnlySymbolicAccess;
        }

        /// <summary>
        /// True when the first operand is a DB whose ident state is IndirectTypeOperand; empty
        /// operand lists and null operands give false.
        /// </summary>
        private static bool IsTRefAccessToDB(IBaseStatement stmt)
        {
            if (stmt.Operands.Length == 0)
            {
                return false;
            }

            var op = stmt.Operands[0]?.Operand;
            if (op == null)
            {
                return false;
            }

            return op is IDBBlock && op.IdentState == IdentStates.IndirectTypeOperand;
        }

        /// <summary>
        /// GetRegisterUse returns a bit set of the registers the instruction reads. The register is
        /// flagged only when it is read and the state before the statement does not report it as
        /// defined.
        /// </summary>
        private bool IsRegisterUsedButNotDefined(AnalysisResult<RegisterDefinitionState> analysisResult, Register register)
        {
            var stmt = analysisResult.Statement.GetLanguageSpecificRepresentation<IAwlStatement>();
            var currentRegisterUse = this.m_StlInstruction.GetRegisterUse(stmt);
            var registerToCheck = register.ToMc7RegisterSet();

            if ((currentRegisterUse & registerToCheck) != 0)
            {
                if (!analysisResult.PreviousTransferFunctionResult.IsDefined(register))
                {
                   return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Operations listed here raise the RLO error whenever the register analysis does not
        /// report RLO as defined, even when the Nfl state before the statement is Undefined (see
        /// CheckInvalidAccuOrRLOUsage).
        /// </summary>
        private static bool IsRLOAccessingSpecialStatement(IStatement stmt)
        {
            switch (stmt.Operation)
            {
                case AwlOperator.ADD:
                case AwlOperator.SUBTRACT:
                case AwlOperator.MULTIPLY:
                case AwlOperator.ASSIGNMENT_N:
                case AwlOperator.ASSIGNMENT_FP:
                case AwlOperator.ASSIGNMENT_FN:
                case AwlOperator.EXCLUSIVE_OR:
                case AwlOperator.EXCLUSIVE_OR_NEGATED:
                case AwlOperator.EXCLUSIVE_OR_PARTIAL:
                case AwlOperator.EXCLUSIVE_OR_NEGATED_PARTIAL:
                case AwlOperator.NORMALIZE:
                case AwlOperator.NORMALIZEINDIRECT:
                case AwlOperator.IMPORT:
                case AwlOperator.IMPORTINDIRECT:
                case AwlOperator.OR:
                case AwlOperator.OR_NOT:
                case AwlOperator.OR_PARTIAL:
                case AwlOperator.OR_NOT_PARTIAL:
                case AwlOperator.AND:
                case AwlOperator.AND_NOT:
                case AwlOperator.AND_PARTIAL:
                case AwlOperator.AND_NOT_PARTIAL:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// This method checks whether at least one compile unit is not in STL and also not empty.
        /// </summary>
        /// <returns>True: if block has mixed language networks (and not empty)</returns>
        private bool HasBlockMixedLanguageNetworks()
        {
            foreach (var unit in this.m_Block.CompileUnits)
            {
                if (unit.ProgrammingLanguage != ProgrammingLanguage.STL && !unit.IsEmpty)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only for an FC whose memory layout has a Block part with a non-zero
        /// ClassicAreaSize. In GetRegisterAnalysis this keeps DI Defined at entry for such an FC,
        /// and CheckDIAllowed then skips its test.
        /// </summary>
        private bool HasSetInDBParam()
        {
            if (this.m_Block.Blocktype != BlockClass.FC)
            {
                return false;
            }

            IBlockMemoryLayout memLayout = this.m_Block.BlockInterface.BlockMemoryLayout;
            if (memLayout.Block != null && memLayout.Block.ClassicAreaSize != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks DB first and DI second. Because of the &amp;&amp;, the DI check and its error are
        /// skipped once DB fails, so this pair logs at most one error per statement.
        /// </summary>
        private bool CheckPartiallyQualifiedAccessNotAllowed(AnalysisResult<RegisterDefinitionState> analysisResult, AnalysisResult<HashSet<PlusDBRegisterDefinition>> dbRegisterAnalysisResult, AwlStatement stmt)
        {
            bool valid = this.CheckPartiallyQualifiedAccessNotAllowed(analysisResult, dbRegisterAnalysisResult, stmt, Register.DB);
            valid = valid && this.CheckPartiallyQualifiedAccessNotAllowed(analysisResult, dbRegisterAnalysisResult, stmt, Register.DI);
            return valid;
        }

        private bool CheckPartiallyQualifiedAccessNotAllowed(AnalysisResult<RegisterDefinitionState> analysisResult, AnalysisResult<HashSet<PlusDBRegisterDefinition>> dbRegisterAnalysisResult, AwlStatement stmt, Register registerToCheck)
        {
            // DI in an FC is handled by CheckDIAllowed instead.
            if (registerToCheck == Register.DI && this.m_Block.Blocktype == BlockClass.FC)
            {
                return true;
            }

            // Two sources can flag an undefined register: the register analysis reporting
            // Undefined or Ambiguous before the statement, and, for DB only, any reaching
            // DB-register definition in the Undefined state. Both cases log the same error.
            if (this.IsPartiallyQualifiedAccess(stmt, registerToCheck))
            {
                if (analysisResult.PreviousTransferFunctionResult.IsUndefined(registerToCheck) ||
                    analysisResult.PreviousTransferFunctionResult.IsAmbigious(registerToCheck))
                {
                    this.m_errorLogger.LogError(stmt.UId, BlockLogicError.ValueOfRegisterUndefined, registerToCheck.ToString());
                    return false;
                }

                if (registerToCheck == Register.DB)
                {
                    var undefinedState = dbRegisterAnalysisResult.PreviousTransferFunctionResult.Where(
                        defState => defState.DefinitionState == PlusDBRegisterDefinition.DefinitionStates.Undefined);
                    if (undefinedState.Any())
                    {
                        this.m_errorLogger.LogError(stmt.UId, BlockLogicError.ValueOfRegisterUndefined, registerToCheck.ToString());
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// In an FC, an OPEN DI without operand or a partially qualified DI access needs DI defined
        /// beforehand. The check is skipped when HasSetInDBParam is true, because DI then starts
        /// Defined. Blocks of any other type pass unconditionally.
        /// </summary>
        private bool CheckDIAllowed(AnalysisResult<RegisterDefinitionState> analysisResult, AwlStatement stmt)
        {
            if (this.m_Block.Blocktype != BlockClass.FC)
            {
                return true;
            }

            if ((stmt.Operands[0] == null && (stmt.Operation == AwlOperator.OPEN_DIIndirect || stmt.Operation == AwlOperator.OPEN_DI)) ||
                    this.IsPartiallyQualifiedAccess(stmt, Register.DI))
            {
                if (!this.HasSetInDBParam())
                {
                    if (analysisResult.PreviousTransferFunctionResult.IsUndefined(Register.DI) ||
                        analysisResult.PreviousTransferFunctionResult.IsAmbigious(Register.DI))
                    {
                        this.m_errorLogger.LogError(stmt.UId, BlockLogicError.ValueOfRegisterUndefined, Register.DI.ToString());
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// For a partially qualified DB access, the statement that opened the DB decides the
        /// outcome. If that DB was opened as an indirect type operand, AccessViolationOfDBLZD is
        /// logged with the DB name and a one-based unit number. If the opened DB allows only
        /// symbolic access, a separate error is logged. When no opening statement is found, the
        /// check passes.
        /// </summary>
        private bool CheckPartiallyQualifiedAccessToOptimizedDataBlockNotAllowed(AnalysisResult<HashSet<PlusDBRegisterDefinition>> dbRegisterDefinitionInfo, AwlStatement stmt, ICompileUnit compileUnit)
        {
            if (this.IsPartiallyQualifiedAccess(stmt, Register.DB))
            {
                IAwlStatement referencedDBStatement = GetDBAccessStatement(dbRegisterDefinitionInfo);
                if (referencedDBStatement == null)
                {
                    return true;
                }

                if (IsTRefAccessToDB(referencedDBStatement))
                {
                    string dbString = GetReferencedDBName(referencedDBStatement);
                    int cuIndex = GetCompileUnitIndex(compileUnit);
                    // Converts the zero-based index to one-based: index 2 is reported as "3",
                    // while a unit without a parent is reported as "-1".
                    string cuString = cuIndex < 0 ? cuIndex.ToString() : $"{cuIndex + 1}";
                    this.m_errorLogger.LogError(stmt.UId, BlockLogicError.AccessViolationOfDBLZD, "0", string.Empty, dbString, cuString);
                    return false;
                }
                else if (IsAccessToOptimizedDataBlock(referencedDBStatement))
                {
                    this.m_errorLogger.LogError(stmt.UId, BlockLogicError.PartiallyQualifiedAccessToOptimizedDataBlockAboveLimit);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each of ACCU1, ACCU2 and RLO is checked against the state before the statement and gets
        /// its own error, so one statement can log up to three errors here. AUJOIN statements are
        /// exempt from all three.
        /// </summary>
        private bool CheckInvalidAccuOrRLOUsage(CompositeAnalysisResultEnumerator enumerator, AnalysisResult<RegisterDefinitionState> analysisResult, IStatement stmt)
        {
            var valid = true;

            if (stmt.Operation == AwlOperator.AUJOIN)
            {
                return true;
            }

            var statement = analysisResult.Statement.GetLanguageSpecificRepresentation<AwlStatement>();
            var registerDefinition = analysisResult.PreviousTransferFunctionResult;
            if ((this.m_StlInstruction.GetRegisterUse(statement) & Mc7RegisterSet.ACCU1) != 0 && !registerDefinition.IsDefined(Register.Accu1))
            {
                this.m_errorLogger.LogError(statement.UId, BlockLogicError.ValueOfRegistersUndefined, "ACCU1");
                valid = false;
            }

            if (this.m_StlInstruction.GetRegisterUse(statement).IsDefined(Mc7RegisterSet.ACCU2) && !registerDefinition.IsDefined(Register.Accu2))
            {
                this.m_errorLogger.LogError(statement.UId, BlockLogicError.ValueOfRegistersUndefined, "ACCU2");
                valid = false;
            }

            if ((this.m_StlInstruction.GetRegisterUse(statement) & Mc7RegisterSet.RLO) != 0)
            {
                // The DefinitionState result belongs to the Nfl analysis, which runs in lockstep
                // with the register analysis through the same enumerator.
                var rloResult = enumerator.GetCurrent<DefinitionState>();
                var previousRLOState = rloResult.PreviousTransferFunctionResult;
                bool undefinedRLO = previousRLOState == DefinitionState.Undefined;

                // Example: if the register analysis does not report RLO as defined and the Nfl
                // state is Undefined, a plain statement passes, while ADD or OR still logs the
                // error. If the Nfl state is anything other than Undefined, every RLO reader logs
                // the error.
                if (!registerDefinition.IsDefined(Register.RLO))
                {
                    if (!undefinedRLO || IsRLOAccessingSpecialStatement(stmt))
                    {
                        this.m_errorLogger.LogError(statement.UId, BlockLogicError.ValueOfRLOUndefined);
                        valid = false;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// A1, A0 and OV are reported together in one error, while OS is reported in its own error.
        /// If A1 and OV are undefined, the text grows to "A1 OV ", is trimmed to "A1 OV", and
        /// becomes "A1, OV".
        /// </summary>
        private bool CheckInvalidSTWFlagUsage(AnalysisResult<RegisterDefinitionState> analysisResult, IBaseStatement stmt)
        {
            var valid = true;

            string invalidFlags = string.Empty;
            if (this.IsRegisterUsedButNotDefined(analysisResult, Register.A1))
            {
                invalidFlags += "A1 ";
                valid = false;
            }

            if (this.IsRegisterUsedButNotDefined(analysisResult, Register.A0))
            {
                invalidFlags += "A0 ";
                valid = false;
            }

            if (this.IsRegisterUsedButNotDefined(analysisResult, Register.OV))
            {
                invalidFlags += "OV ";
                valid = false;
            }

            if (!valid)
            {
                invalidFlags = invalidFlags.Trim();
                invalidFlags = invalidFlags.Replace(" ", ", ");

                this.m_errorLogger.LogError(stmt.UId, BlockLogicError.ValueOfRegistersUndefined, invalidFlags);
            }

            if (this.IsRegisterUsedButNotDefined(analysisResult, Register.OS))
            {
                this.m_errorLogger.LogError(stmt.UId, BlockLogicError.ValueOfSTAStateOrSTAUndefined);
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Applies only to LAD/FBD networks. If the Nfl state entering such a section is not
        /// Undefined, an error is logged against each STL predecessor section whose Out state is
        /// not Undefined. The logger is rebound to that predecessor's compile unit first. The
        /// result is false whenever the entering state is not Undefined.
        /// </summary>
        private bool CheckInvalidRLOPassingToLADFBDNetwork(StatementBasedSectionSolution<DefinitionState> nflDefinitionStateSection)
        {
            ICompileUnitSection cuSection = nflDefinitionStateSection.CompileUnitSection;
            // Sections without a compile unit section cannot be mapped to a network and pass.
            if (cuSection == null)
            {
                return true;
            }

            int networkId = this.m_nflAnalyzedGraph.GetCompileUnitId(nflDefinitionStateSection);
            ICompileUnit compileUnit = this.m_Block.CompileUnits.GetCompileUnit(networkId);
            ProgrammingLanguage cuLanguage = compileUnit.ProgrammingLanguage;
            if (!cuLanguage.IsKopFupLanguageFamily())
            {
                return true;
            }

            bool isUndefined = nflDefinitionStateSection.In == DefinitionState.Undefined;
            if (!isUndefined)
            {
                var preLadFbdSections = this.m_nflAnalyzedGraph.GetPredecessorSections(nflDefinitionStateSection);
                foreach (var preLadFbdSection in preLadFbdSections)
                {
                    if (preLadFbdSection.Out != DefinitionState.Undefined &&
                        preLadFbdSection.Language == SectionLanguage.Stl)
                    {
                        int preLadFbdNetworkId = this.m_nflAnalyzedGraph.GetCompileUnitId(preLadFbdSection);
                        ICompileUnit preLadFbdCompileUnit = this.m_Block.CompileUnits.GetCompileUnit(preLadFbdNetworkId);
                        this.m_errorLogger.Rebind(this.m_Block, preLadFbdCompileUnit);
                        this.m_errorLogger.LogError(preLadFbdNetworkId, BlockLogicError.ValueOfRLOUndefinedBeforeOpenedLADFBDNetwork);
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides whether a statement makes the block use register- or memory-indirect access for
        /// library conformance. Register-indirect kinds always count. Memory-indirect and
        /// load-and-transfer kinds count when the area is inputs, outputs or markers. They also
        /// count when the DB or DI register they rely on is Unknown, Undefined or Ambiguous. Other
        /// indirect kinds, and all direct accesses, give false.
        /// </summary>
        private static bool CheckIfRegisterOrMemoryIndirectAccess(RegisterDefinitionState definitionState, AwlStatement stmt)
        {
            if (stmt.Access.IsIndirectAccess())
            {
                switch (stmt.Access)
                {
                    case AwlAccess.DBRegisterIndirect:
                    case AwlAccess.DIRegisterIndirect:
                    case AwlAccess.LocalIndirect:
                    case AwlAccess.RegisterFrameIndirect:
                        return true;
                    case AwlAccess.DBMemoryIndirect:
                    case AwlAccess.DIMemoryIndirect:
                    case AwlAccess.LocalMemoryIndirect:
                    case AwlAccess.MemoryFrameIndirect:
                    case AwlAccess.DBLoadAndTransfer:
                    case AwlAccess.DILoadAndTransfer:
                    case AwlAccess.LocalLoadAndTransfer:
                    case AwlAccess.PartialDirectLZD:
                        if (stmt.Range == OperandRange.CINPUT || stmt.Range == OperandRange.COUTPUT || stmt.Range == OperandRange.CMARKER)
                        {
                            return true;
                        }

                        // A CDB range or a DB-kind access is judged by the DB register, and a CDI
                        // range or a DI-kind access by the DI register. When both could apply, the
                        // DB test wins.
                        if (stmt.Range == OperandRange.CDB || stmt.Access == AwlAccess.DBMemoryIndirect || stmt.Access == AwlAccess.DBLoadAndTransfer)
                        {
                            if (definitionState.IsUnknown(Register.DB) || definitionState.IsUndefined(Register.DB) || definitionState.IsAmbigious(Register.DB))
                            {
                                return true;
                            }
                        }
                        else if (stmt.Range == OperandRange.CDI || stmt.Access == AwlAccess.DIMemoryIndirect || stmt.Access == AwlAccess.DILoadAndTransfer)
                        {
                            if (definitionState.IsUnknown(Register.DI) || definitionState.IsUndefined(Register.DI) || definitionState.IsAmbigious(Register.DI))
                            {
                                return true;
                            }
                        }

                        break;
                }
            }

            return false;
        }

        public bool PerformChecks()
        {
            bool valid = true;

            var registerAnalysis = this.GetRegisterAnalysis();
            // Must run before the enumerator is built, because it assigns
            // m_dbRegisterDefinitionCollector, whose Definitions the DB-register iterator needs.
            var dbRegisterAnalysis = this.GetDataBlockRegisterAnalysis();
            var rloRegisterAnalysis = this.GetRLORegisterAnalysis();
            // The composite enumerator advances all four iterators together, one statement at a
            // time. GetCurrent<T> selects a result by solution type: RegisterDefinitionState for
            // registers, DefinitionState for Nfl, RLODefinitionState for RLO, and the HashSet for
            // DB-register definitions.
            var enumerator = new CompositeAnalysisResultEnumerator()
                                 .Add(registerAnalysis.CreateIterator(AnalyzeTarget.Plus))
                                 .Add(this.m_nflAnalyzedGraph.CreateIterator(AnalyzeTarget.Plus))
                                 .Add(rloRegisterAnalysis.CreateIterator(AnalyzeTarget.Plus))
                                 .Add(dbRegisterAnalysis.CreateIterator(this.m_dbRegisterDefinitionCollector.Definitions));

            Dictionary<SectionStatementId, RLODefinitionState> rloDefinitionAtStatement = new Dictionary<SectionStatementId, RLODefinitionState>();
            while (enumerator.MoveNext())
            {
                var analysisResult = enumerator.GetCurrent<RegisterDefinitionState>();

                IAnalyzerStatement stmt = analysisResult.Statement;
                // Non-STL and non-code-relevant statements are skipped, but the enumerator still
                // advances past them, so the four analyses stay aligned.
                if (stmt.Language == SectionLanguage.Stl && stmt.IsCodeRelevant)
                {
                    var statement = stmt.GetLanguageSpecificRepresentation<AwlStatement>();
                    var dbRegisterAnalysisResult = enumerator.GetCurrent<HashSet<PlusDBRegisterDefinition>>();
                    ICompileUnit compileUnit = this.m_Block.CompileUnits.GetCompileUnit(statement.NetID);
                    // Rebinding ties every error logged by the following checks to this
                    // statement's compile unit.
                    this.m_errorLogger.Rebind(this.m_Block, compileUnit);

                    valid &= this.CheckPartiallyQualifiedAccessNotAllowed(analysisResult, dbRegisterAnalysisResult, statement);
                    valid &= this.CheckPartiallyQualifiedAccessToOptimizedDataBlockNotAllowed(dbRegisterAnalysisResult, statement, compileUnit);
                    valid &= this.CheckDIAllowed(analysisResult, statement);
                    valid &= this.CheckInvalidAccuOrRLOUsage(enumerator, analysisResult, statement);
                    valid &= this.CheckInvalidSTWFlagUsage(analysisResult, statement);

                    var plusCodeBlock = this.m_Block as IPlusCodeBlock;
                    if (plusCodeBlock != null)
                    {
                        // Uses the register state after the statement, unlike the checks above,
                        // which use the state before it.
                        bool indirectRegisterOrMemoryAccess = CheckIfRegisterOrMemoryIndirectAccess(analysisResult.TransferFunctionResult, statement);
                        if (indirectRegisterOrMemoryAccess)
                        {
                            ((ICodeBlockInternal)plusCodeBlock).LibraryConformanceProvider.SetRegisterOrMemoryIndirectAccess();
                        }
                    }

                    var rloResult = enumerator.GetCurrent<RLODefinitionState>();
                    var previousRLOState = rloResult.PreviousTransferFunctionResult;
                    // Keys are the unit's RefID plus the statement Uid. Dictionary.Add throws
                    // ArgumentException if the same key is added twice.
                    rloDefinitionAtStatement.Add(new SectionStatementId(compileUnit.RefID, stmt.Uid), previousRLOState);
                }
            }

            // The interface-parameter check runs only when every non-empty compile unit is STL.
            if (!this.HasBlockMixedLanguageNetworks())
            {
                var interfaceParameterAnalysis = this.GetInterfaceParameterAnalysis(rloDefinitionAtStatement);

                // Calculate error context outside loop to save performance
                var lastCuIndex = this.m_Block.CompileUnits.Count;
                // Unwritten outputs and return values are reported against the last compile unit.
                // A block with no units skips the whole check.
                if (lastCuIndex > 0)
                {
                    var lastCu = this.m_Block.CompileUnits[lastCuIndex - 1];
                    if (lastCu != null)
                    {
                        this.m_errorLogger.Rebind(this.m_Block, lastCu);
                        // A definition with no Statement is one that reached the exit without ever
                        // being written by a statement. Only FC blocks report these.
                        foreach (var definition in interfaceParameterAnalysis.ExitSection.In)
                        {
                            if (definition.Statement == null)
                            {
                                // Return and Output definitions map to different errors; other
                                // section types are not reported.
                                if (definition.SectionType == Section.Return)
                                {
                                    if (this.m_Block.Blocktype == BlockClass.FC)
                                    {
                                        this.m_errorLogger.LogError(lastCu.RefID, BlockLogicError.NotDefinedReturnVariable, definition.ParameterDataMember.Name);
                                    }
                                }
                                else if (definition.SectionType == Section.Output)
                                {
                                    if (this.m_Block.Blocktype == BlockClass.FC)
                                    {
                                        this.m_errorLogger.LogError(lastCu.RefID, BlockLogicError.ValueOfOutputUndefined, definition.ParameterDataMember.Name);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Entry and exit sections belong to no network and are skipped.
            foreach (var nflDefinitionStateSection in this.m_nflAnalyzedGraph.Sections)
            {
                if (!nflDefinitionStateSection.IsEntrySection && !nflDefinitionStateSection.IsExitSection)
                {
                    valid &= this.CheckInvalidRLOPassingToLADFBDNetwork(nflDefinitionStateSection);
                }
            }

            return valid;
        }

        /// <summary>
        /// Classic blocks get no graph analysis: each statement is judged against an all-Unknown
        /// register state. As a result, any memory-indirect DB or DI access sets the conformance
        /// flag, as does any register-indirect access or any memory-indirect access to inputs,
        /// outputs or markers. awlCompiler must be a BaseStatementListCompiler, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public static void PerformRegisterOrMemoryIndirectAccessForClassic(IBlock block, IAwlStatementCompiler awlCompiler)
        {
            RegisterDefinitionState initialRegisterState = new RegisterDefinitionState(DefinitionState.Unknown);

            foreach (var compileStatement in ((BaseStatementListCompiler)awlCompiler).StatementArray)
            {
                if (compileStatement is IAwlStatement casted)
                {
                    // Only blocks implementing ICodeBlockInternal have a conformance provider to
                    // update; for other blocks nothing is recorded.
                    var plusCodeBlock = block as ICodeBlockInternal;
                    if (plusCodeBlock != null)
                    {
                        bool indirectRegisterOrMemoryAccess = CheckIfRegisterOrMemoryIndirectAccess(initialRegisterState, casted as AwlStatement);
                        if (indirectRegisterOrMemoryAccess)
                        {
                            plusCodeBlock.LibraryConformanceProvider.SetRegisterOrMemoryIndirectAccess();
                        }
                    }
                }
            }
        }
    }
}
