/*
 * Expands a list of plus statements into ExpandedLinkList. It picks the handling for each
 * statement from its operation: call expansion, the move expansions or local/global access
 * expansion, or an unchanged copy. ExpandStatements drives the pass. When the ident-free toggle is
 * on, it takes a short path that handles LLD_GLD_MULTI statements specially and copies all others.
 * Otherwise it allocates virtual resources, initialises expansion and symbol state and moves IEC
 * timer TCS statements, then processes each statement in order inside an ident manager
 * transaction: it pushes a context UId, reserves or removes TCS lifetime links, handles temp
 * strings and labels, converts types, expands and resets. After the loop come entry and exit code,
 * the reset of reserved lifetimes, the array constructor type checks, symbol cleanup and, if no
 * step failed, the consistency checks.
 */
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
    using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
    using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Main compiler class of the language plus.
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Caller block given to the public block constructor; it stays null when the VELVOTROInfo
        /// constructor is used.
        /// </summary>
        private readonly IBlock m_block;
        /// <summary>
        /// Required service of the compile context; construction fails with a PlusExpandException
        /// when the context does not provide it.
        /// </summary>
        private readonly IImmediateLongTable m_ImmediateLongTable;
        /// <summary>
        /// Obtained only when the compile context offers an IDebugInfoCompilerService; if it stays
        /// null, the block constructor keeps expand debug info off.
        /// </summary>
        private readonly IDebugInfoCreator m_DebugInfoCreator;
        /// <summary>
        /// This field and m_CallExpandDiActions are fetched only together with the debug info
        /// creator, so all three are null when the debug info service is missing.
        /// </summary>
        private readonly IDebugOperandReader m_DebugOperandReader;
        private readonly ICallExpandDiActionList m_CallExpandDiActions;
        private SymbolInformation m_symbolInformation;
        private bool m_isThereAtLeastOnePathPointerCall;
        /// <summary>
        /// Set by each public constructor: the block constructor enables it from the block's
        /// DebugSwitch and the creator, the VELVOTROInfo constructor always disables it.
        /// </summary>
        private ExpandDIManager DIManager { get; set; }

        private readonly HashSet<IBlockParameterInfo> m_AlreadyWatchedParameters = new HashSet<IBlockParameterInfo>();
        private int m_symbolInfoPathPointer = -1;

        private Stack<IPlusExpandCallback> m_ExpandCallbacks = new Stack<IPlusExpandCallback>();

        /// <summary>
        /// Optional callback passed to the UnrenumberableBlocksDetector, which is only created for
        /// a non-empty statement list; it is null unless the block constructor receives one.
        /// </summary>
        private readonly Action<IIdent> m_LogNumberChangeBlockingIdent;
        //Section for the possible values of UId
        /// <summary>A blind UId is pointing to the blind/0 optimization to be used for that operand</summary>
        private const int c_BlindUid = 0;
        /// <summary>A legal language element UId is an integer greater than zero</summary>
        private const int c_MinValidLanguageUId = 1;
        private ConvertCallback m_ParameterConvertCallback;
        private int m_ParameterLanguageElementId;
        /// <summary>
        /// Created for every instance and used before the main loop to move IEC timer TCS
        /// statements over the whole statement list.
        /// </summary>
        private IMoveIecTimerTCS m_MoveIecTimerTCS;

        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="plc">VELVOTROInfo</param>
        /// <param name="identManager">IIdentManager</param>
        /// <param name="compileContext">ICompileContext</param>
        /// <param name="caller">IBlock</param>
        private PlusExpand(VELVOTROInfo plc, IIdentManager identManager, ICompileContext compileContext, IBlock caller)
            : base(plc, identManager, caller, compileContext)
        {
            // The public block constructor forwards null here when no context was given and the
            // caller provides none, so null is rejected before any service lookup.
            if (compileContext == null)
            {
                throw new ArgumentNullException("compileContext");
            }
            // The immediate long table is mandatory, unlike the debug services below.
            m_ImmediateLongTable = compileContext.GetService<IImmediateLongTable>();
            if (m_ImmediateLongTable == null)
            {
                throw new PlusExpandException("Expect valid instance of ImmediateLongTable as part of CompileContext");
            }
            // Debug info services are optional; without IDebugInfoCompilerService the creator, the
            // operand reader and the action list all stay null.
            var serviceDbgInfo = compileContext.GetService<IDebugInfoCompilerService>();
            if (serviceDbgInfo != null)
            {
                m_DebugInfoCreator = serviceDbgInfo.GetDebugInfoCreator();
                m_DebugOperandReader = compileContext.GetService<IDebugOperandReader>();
                m_CallExpandDiActions = compileContext.GetService<ICallExpandDiActionList>();
            }
            this.m_MoveIecTimerTCS = new MoveIecTimerTCS();
        }

        /// <summary>Constructor</summary>
        /// <remarks>Need this constructor because the DebugSwitch is in caller and has to be checked before expansion starts. For all other cases we have the other constructor!</remarks>
        public PlusExpand(IBlock caller, IIdentManager identManager, ICompileContext compileContext = null, Action<IIdent> logNumberChangeBlockingIdent = null)
            : this(
                identManager.ExternalContext.ContextBL.PLC, identManager,
                compileContext ?? (caller == null ? null : ((IIECPLObject)caller).GetLanguageService<ICompileContext>()), caller)
        {
            // Reached only after a compile context was found. A null caller with no explicit
            // context yields a null context and already fails in the chained constructor with a
            // compileContext error.
            if (caller == null)
            {
                throw new ArgumentNullException("caller");
            }

            this.m_block = caller;
            this.m_LogNumberChangeBlockingIdent = logNumberChangeBlockingIdent;
            // Expand debug info is turned on only when the block's switch is On or
            // DebugOnly and a debug info creator exists.
            bool atLeastCallDebugInfo = ((IPlusCodeBlock) caller).DebugSwitch == DebugSwitch.On ||
                                        ((IPlusCodeBlock) caller).DebugSwitch == DebugSwitch.DebugOnly;
            DIManager = new ExpandDIManager(atLeastCallDebugInfo && m_DebugInfoCreator != null);

        }

        /// <summary>
        /// Builds an expander without a caller block: m_block and the number-change callback stay
        /// null, and expand debug info is off whatever services the context holds.
        /// </summary>
        public PlusExpand(VELVOTROInfo plc, IIdentManager identManager, ICompileContext compileContext)
            : this(plc, identManager, compileContext, null)
        {
            this.DIManager = new ExpandDIManager(false);
        }

        /// <summary>
        /// Do the expansion based on the list of call indirect operator.
        /// </summary>
        /// <returns>True: no error
        /// False: error ocurrs ,you can use the <c>ErrorMsg</c> property to get the error message.</returns>
        public bool ExpandStatements(IList<IBaseStatement> plusStatements)
        {
            // Starts true and is only cleared by a failing step, so a single failed statement
            // makes the whole call return false.
            bool noError = true;

            // The ident-free path rebuilds ExpandedLinkList and skips resource allocation, TCS
            // handling, entry/exit code and the consistency checks; it returns true whenever it
            // completes.
            if (ToggleIdentFreePlusExpand.Instance.IsON)
            {
                IdentTransformer identTransformer = new IdentTransformer();
                identTransformer.AddCompileIdents(plusStatements);
                this.ExpandedLinkList = new ExpandedPlusStatementList();

                for (int i = 0; i < plusStatements.Count; i++)
                {
                    // Hard cast: an element that is not an IPlusStatement throws
                    // InvalidCastException.
                    IPlusStatement plusStatement = (IPlusStatement)plusStatements[i];
                    IPlusStatement startPlusStatement = null;


                    if (plusStatement.Operation == PlusOperator.LLD_GLD_MULTI)
                    {
                        // begin of new stmt sequence;
                        if (startPlusStatement == null)
                        {
                            // startPlusStatement is declared inside the loop, so it is null at
                            // this check on every iteration and each LLD_GLD_MULTI statement
                            // becomes its own sequence start.
                            startPlusStatement = plusStatement;
                        }
                        // A fresh statement with the same operation is handed to the ident-free
                        // expander together with the full list, the index and the target list.
                        IPlusStatement movePlusStatement = this.NewPlusStatement(plusStatement.Operation);
                        IdentFreePlusExpand.ExpandLocalGlobalAccess_IdentFree(plusStatements, i, plusStatement,
                            startPlusStatement, this.ExpandedLinkList, movePlusStatement);
                    }

                    else
                    {
                        this.CopyStatement(plusStatement);
                    }

                    // Reset runs after every statement, on both branches.
                    this.ResetForNextStatement();
                }
                return noError;
            }
            // Virtual resources on the L stack are allocated for each plus statement before any
            // expansion state is initialised; OfType skips elements that are not IPlusStatement.
            VirtualResourceAllocator virtResAlloc = new VirtualResourceAllocator(this.IdentManager);
            foreach( IPlusStatement statement in plusStatements.OfType<IPlusStatement>()) {
                virtResAlloc.AllocateVirtualResourcesOnLStack( statement);
            }

            // Symbol information is set up here before the loop and undone by
            // CleanupSymbolInformation after it.
            this.InitExpand();
            this.InitSymbolInformation(false);
            UnrenumberableBlocksDetector unrenumberableBlocksDetector = null;
            // With an empty list the detector stays null, and the null-conditional Analyse call in
            // the loop is never reached.
            if (plusStatements.Count > 0)
            {
                unrenumberableBlocksDetector = new UnrenumberableBlocksDetector(m_LogNumberChangeBlockingIdent,
                    this.IdentManager, BlindMC7plusExchange2.GetInstance());
            }

            // Built once from all statements and shared by every local/global access expansion in
            // the loop.
            var behindTcsInfo = new BehindTcsInfo(plusStatements.OfType<IPlusStatement>());

            // This pass runs over every index before the main loop, so the main loop works on the
            // list as left by the timer moves.
            for (int i = 0; i < plusStatements.Count; i++)
            {
                this.m_MoveIecTimerTCS.MoveIEC_TimerTCS(plusStatements, i, this.ParamManager);
            }

            // All statement expansion happens inside an ident manager transaction, which is
            // disposed when the loop ends or when an exception leaves it.
            using (IDisposable localVarsInParams =
                ((IIdentManagerExternal)this.IdentManager).OpenTransaction())
            {
                // Maps each index to its statement; RemoveNotAllowedTCSLinks uses it to find
                // statements by UId or by real statement UId, starting from the current index.
                StatementUIdDictionary statementUIdDictionary = new StatementUIdDictionary();
                // Evaluated once per call; when true, each statement's array length info is added
                // to the compile context before that statement is expanded.
                this.IsFlagTargetSupportingArrayLengthCodingInOptimizationInfo =
                    this.IsTargetSupportingArrayLengthCodingInOptimizationInfo();

                // make dictionary for better performance
                for (int i = 0; i < plusStatements.Count; i++)
                {
                    // Unlike the OfType filter used for resource allocation, this cast throws for
                    // any element that is not an IPlusStatement.
                    IPlusStatement statement = (IPlusStatement)plusStatements[i];
                    statementUIdDictionary.Add(i, statement);
                }

                for (int i = 0; i < plusStatements.Count; i++)
                {
                    IPlusStatement plusStatement = (IPlusStatement)plusStatements[i];
                    if (this.IsFlagTargetSupportingArrayLengthCodingInOptimizationInfo)
                    {
                        this.MoveComplexDataArrayInfoHandler.AddArrayLengthInfoToCompileContext(
                            plusStatement,
                            this.CompileContext,
                            this.CompileContextServiceFactory);
                    }

                    // Reset for each statement, so an index TCS request set while expanding one
                    // statement does not carry over to the next.
                    this.DIManager.CreateIndexTCS = false;

                    // The context UId stack holds only this statement's UId at the start; a linked
                    // TCS pushes its real statement's UId instead. The using block pops it after
                    // the statement, even on exception.
                    this.ContextUIds.Clear();
                    this.ContextUIds.Push(this.GetRealStatementUId(plusStatement));

                    using (OnDisposeDo onDispose1 = OnDispose.Invoke(() => this.ContextUIds.Pop()))
                    {
                        // These steps run before expansion, so the expansion below sees the final
                        // KeepAlive flags and real statement links. Reservation comes before link
                        // removal, so it still sees the KeepAlive value the TCS came with.
                        this.ReserveLifetimesTcsToRealStat(plusStatements, i);

                        this.RemoveNotAllowedTCSLinks(plusStatement, i, statementUIdDictionary);

                        this.HandleTempString_TemporaryOnly(plusStatement);

                        this.HandleLabel(plusStatement);

                        // These index operations must not appear in the input; finding one aborts
                        // the whole expansion with an exception instead of returning false.
                        if (plusStatement.Operation == PlusOperator.CALL_INDEX ||
                            plusStatement.Operation == PlusOperator.NADDR_INDEX ||
                            plusStatement.Operation == PlusOperator.NADDR_INDEX_GRANT)
                        {
                            throw new PlusExpandException( "CALL_INDEX or NADDR_INDEX or NADDR_INDEX_GRANT instruction found in ExpandStatements()");
                        }

                        unrenumberableBlocksDetector?.Analyse(plusStatement);

                        if (// All call operations are handling implicitly castings by himself and don't need a prepared cast-statement from DOL-Compiler.
                            (plusStatement.Operation != PlusOperator.UC) && (plusStatement.Operation != PlusOperator.UC_ARRAY_OF_BIT) && (plusStatement.Operation != PlusOperator.CALL))
                        {
                            this.CheckAndConvertTypes(plusStatement);
                        }

                        if ((plusStatement.Operation == PlusOperator.UC) || (plusStatement.Operation == PlusOperator.UC_ARRAY_OF_BIT))
                        {
                            // Each statement's result is combined into noError, so an error of
                            // any expanded statement survives the loop.
                            noError &= this.ExpandUCCall(plusStatement);
                        }
                        else if (plusStatement.Operation == PlusOperator.CALL)
                        {
                            noError &= this.ExpandCall(plusStatement);
                        }
                        else if (PlusExpandUtilities.IsAnyMove(plusStatement))
                        {
                            // The kinds are checked in this order and only the first match expands
                            // the statement; for example, a statement that is both an any-move and
                            // an instance move is expanded only as an any-move.
                            noError &= this.ExpandAnyAddressMove(plusStatement);
                        }
                        else if (PlusExpandUtilities.IsDBAnyExpand(plusStatement))
                        {
                            noError &= this.ExpandDBAnyMove(plusStatement);
                        }
                        else if (PlusExpandUtilities.IsInstanceMove(plusStatement))
                        {
                            noError &= ExpandInstanceMove(plusStatement, InsertPos.End);
                        }
                        else if (PlusExpandUtilities.IsIECTimerTCS(plusStatement))
                        {
                            noError &= ExpandIECTimerTCS(plusStatement);
                        }
                        else if (PlusExpandUtilities.IsReferenceMove(plusStatement))
                        {
                            noError &= this.ExpandReferenceMove(plusStatement);
                        }
                        else
                        {
                            // All four checks are evaluated even after one matches, because each
                            // fills an out value (refArray, fuIndex, toBeTranslatedArray,
                            // indexInTable) that ExpandLocalGlobalAccess receives.
                            bool isRefAccess = PlusExpandUtilities.IsReferenceAccess(plusStatement, out var refArray);
                            bool isInterface =
                                PlusExpandUtilities.IsInterfaceAccess(plusStatement, out var fuIndex);
                            bool isSimpleOrGlobalDBAccess =
                                PlusExpandUtilities.IsSimpleOrGlobalDBAccess(plusStatement, out var toBeTranslatedArray);
                            bool isDataTypeAccess =
                                PlusExpandUtilities.IsDataTypeAccess(plusStatement, out var indexInTable);

                            if (isRefAccess || isInterface || isSimpleOrGlobalDBAccess || isDataTypeAccess)
                            {
                                // Becomes true only when the TCS operand was replaced from the
                                // already expanded real statement; then no local/global expansion
                                // runs for this statement.
                                bool tcsOperandReplaced = false;
                                IPlusStatement expandRealStat = null;
                                // expand tcs to the statement with lifetime ends of both
                                if (plusStatement.Operation == PlusOperator.TCS &&
                                    plusStatement.RealStatUId != -1 &&
                                    plusStatement.RealStatOpdNumber != -1 &&
                                    !plusStatement.Operands[0].KeepAlive)
                                {
                                    // Case 1, a linked TCS whose operand is not KeepAlive: if its
                                    // actual access info supports extended lifetime the operand is
                                    // replaced, otherwise the TCS itself becomes the statement to
                                    // expand.
                                    ActualAccessInfo actInfo = this.ParamManager.GetActualInfos(
                                        plusStatement.Operands[0].Operand, true);

                                    if (PlusExpandUtilities.SupportsExtentedLifetime(actInfo))
                                    {
                                        tcsOperandReplaced = this.ReplaceTCSOperand(plusStatement);
                                    }

                                    if (!tcsOperandReplaced)
                                    {
                                        expandRealStat = plusStatement;
                                    }

                                }
                                if (!tcsOperandReplaced)
                                {
                                    if (expandRealStat == null)
                                    {
                                        // Case 2, a linked TCS whose operand is KeepAlive: search
                                        // forward from the current index for the real statement by
                                        // UId. If the real statement's operand at
                                        // RealStatOpdNumber supports extended lifetime, that
                                        // statement drives the expansion; otherwise the search
                                        // stops and the TCS is used.
                                        if (plusStatement.Operation == PlusOperator.TCS &&
                                            plusStatement.RealStatUId != -1 && plusStatement.RealStatOpdNumber != -1)
                                        {
                                            int realStatIndex;
                                            for (realStatIndex = i; realStatIndex < plusStatements.Count; realStatIndex++)
                                            {
                                                IPlusStatement realStatement = plusStatements[realStatIndex] as IPlusStatement;
                                                if (plusStatement.RealStatUId == realStatement.UId)
                                                {
                                                    ActualAccessInfo actInfo = this.ParamManager.GetActualInfos(
                                                        realStatement.Operands[plusStatement.RealStatOpdNumber].Operand,
                                                        true);

                                                    if (!PlusExpandUtilities.SupportsExtentedLifetime(actInfo))
                                                    {
                                                        break;
                                                    }
                                                    expandRealStat = realStatement;
                                                    break;
                                                }
                                            }

                                            // The index reaches Count only when no statement from
                                            // i onward has the wanted UId; a match whose operand
                                            // lacks extended lifetime support breaks early and
                                            // does not throw.
                                            if (realStatIndex == plusStatements.Count)
                                            {
                                                throw new PlusExpandException("No realstatement found for the TCS statement.");
                                            }
                                        }

                                        // Any statement still without a target, including every
                                        // non-TCS statement, is expanded as its own real
                                        // statement.
                                        if (expandRealStat == null)
                                        {
                                            expandRealStat = plusStatement;
                                        }
                                    }

                                    // The whole list and the current index are passed, so the
                                    // expansion can look at statements other than the current one.
                                    this.ExpandLocalGlobalAccess(
                                        plusStatements,
                                        i,
                                        plusStatement,
                                        expandRealStat,
                                        refArray,
                                        fuIndex,
                                        toBeTranslatedArray,
                                        indexInTable,
                                        behindTcsInfo);
                                }
                            }
                            else
                            {
                                // Statements matching none of the access kinds are copied
                                // unchanged.
                                this.CopyStatement(plusStatement);
                            }
                        }

                        this.ResetForNextStatement();
                    }
                }
            }

            // expand entry and exit code

            if (!this.ExpandEntryExitCode())
            {
                // Entry and exit code is expanded even after an earlier statement failed, and its
                // own failure also makes the result false.
                noError = false;
            }

            // Reset LifetimeEnds Reserved History
            foreach (PlusStatement statement in plusStatements.OfType<PlusStatement>())
            {
                // Clears the Reserved flag of each native ident in a statement's lifetime ends, so
                // a later expansion of the same statements starts without leftover reservations;
                // only PlusStatement instances are visited.
                if (statement.LifetimeEnds != null)
                {
                    foreach (INativeIdent ident in statement.LifetimeEnds.OfType<INativeIdent>().Where(nativeIdent => nativeIdent.Reserved))
                    {
                        ident.Reserved = false;
                    }
                }

                // Runs after expansion: a dpb array with a VoidAny initializer list, or a
                // caseSelector array with a case_ initializer list, is rejected with an exception.
                // If either operand is not an ISimaticStorage, the check is skipped.
                if (statement.Operation == PlusOperator.ARRAY_CTOR || statement.Operation == PlusOperator.ARRAY_UCTOR)
                {
                    ISimaticStorage arraySt = statement.Operands[0].Operand as ISimaticStorage;
                    ISimaticStorage initializerListSt = statement.Operands[1].Operand as ISimaticStorage;
                    if (arraySt != null && initializerListSt != null)
                    {
                        TypeClass arrayTc = arraySt.Type.TypeClass;
                        TypeClass initializerListTc = initializerListSt.Type.TypeClass;
                        if ((arrayTc == TypeClass.dpb && initializerListTc == TypeClass.VoidAny) ||
                            (arrayTc == TypeClass.caseSelector && initializerListTc == TypeClass.case_))
                        {
                            throw new PlusExpandException(string.Format("{0} has an invalid combination of types.",
                                statement.Operation));
                        }
                    }
                }
            }

            this.CleanupSymbolInformation();

            // Consistency checks run only when every step succeeded.
            if (noError)
            {
                this.DoConsinstencyChecks();
            }

            return noError;
        }

        /// <summary>
        /// Returns true only when the statement has at least one operand and every operand has a
        /// CompilerIdent; a statement with no operands counts as not transformed.
        /// </summary>
        private bool AllOperandsTransformed(IBaseStatement plusStatement)
        {
            if (plusStatement.Operands.Length == 0)
            {
                return false;
            }

            foreach (IReference op in plusStatement.Operands)
            {
                if (op.CompilerIdent == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For a linked TCS, returns the real statement's UId, otherwise the statement's own UId;
        /// for example, a TCS with UId 7 and RealStatUId 12 yields 12, while an unlinked TCS with
        /// RealStatUId -1 yields 7.
        /// </summary>
        private int GetRealStatementUId(IPlusStatement plusStatement)
        {
            return plusStatement.Operation == PlusOperator.TCS && plusStatement.RealStatUId != -1 ? plusStatement.RealStatUId : plusStatement.UId;
        }

        /// <summary>
        /// Expands one statement outside the main loop: it runs the same four access checks, but
        /// the statement is its own real statement and BehindTcsInfo is built from an empty
        /// sequence; anything else is copied.
        /// </summary>
        private void ExpandSingleStatement(IPlusStatement plusStatement)
        {
            bool isRefAccess = PlusExpandUtilities.IsReferenceAccess(plusStatement, out var refArray);
            bool isInterface = PlusExpandUtilities.IsInterfaceAccess(plusStatement, out var fuIndex);
            bool isSimpleOrGlobalDBAccess = PlusExpandUtilities.IsSimpleOrGlobalDBAccess(plusStatement, out var toBeTranslatedArray);
            bool isDataTypeAccess = PlusExpandUtilities.IsDataTypeAccess(plusStatement, out var indexInTable);

            if (isRefAccess || isInterface || isSimpleOrGlobalDBAccess || isDataTypeAccess)
            {
                this.ExpandLocalGlobalAccessSingleStatement(plusStatement, plusStatement, refArray, fuIndex, toBeTranslatedArray, indexInTable, new BehindTcsInfo(Enumerable.Empty<IPlusStatement>()));
            }
            else
            {
                this.CopyStatement(plusStatement);
            }
        }

        /// <summary>
        /// For a linked TCS with a non-constant KeepAlive operand, reserves every native ident
        /// whose lifetime starts in the statements after the TCS, up to and including its real
        /// statement. Non-TCS statements, TCS statements with either link value at -1, constants
        /// and operands without KeepAlive return unchanged.
        /// </summary>
        private void ReserveLifetimesTcsToRealStat(IList<IBaseStatement> plusStatements, int index)
        {
            IPlusStatement plusStatement = (IPlusStatement)plusStatements[index];
            if (plusStatement.Operation != PlusOperator.TCS)
            {
                return;
            }

            bool isTCS = plusStatement.RealStatOpdNumber != -1 && plusStatement.RealStatUId != -1;
            if (!isTCS)
            {
                return;
            }

            IReference op = plusStatement.Operands[0];
            if (op.Operand is IConstant || !op.KeepAlive)
            {
                return;
            }

            // The search starts after the TCS, so the real statement must follow it. Lifetime
            // starts are reserved before the UId comparison, so those of the real statement are
            // included; reaching the end of the list throws.
            for (int i = index + 1; i < plusStatements.Count; i++)
            {
                IPlusStatement realStatement = (IPlusStatement)plusStatements[i];
                if (realStatement.LifetimeStarts != null && realStatement.LifetimeStarts.Count > 0)
                {
                    foreach (IIdent ident in realStatement.LifetimeStarts)
                    {
                        if (ident is INativeIdent)
                        {
                            this.ReserveTCSIdents(ident as INativeIdent);
                        }
                    }
                }

                if (realStatement.UId == plusStatement.RealStatUId)
                {
                    return;
                }
            }

            throw new PlusExpandException("Realstatement not found.");
        }

        /// <summary>
        /// Clears KeepAlive on operands that may not keep their value across a TCS link, then
        /// removes that link on both ends so the TCS and its real statement agree.
        /// </summary>
        private void RemoveNotAllowedTCSLinks(IPlusStatement plusStatement, int index, StatementUIdDictionary statementUIdDictionary)
        {
            if (plusStatement.Operands == null)
            {
                return;
            }

            // uId is used to find the TCS statements linked to this statement, and realUid to find
            // the statements this statement is linked to.
            int uId = plusStatement.UId;
            int realUid = plusStatement.RealStatUId;
            for (int operandIndex = 0; operandIndex < plusStatement.Operands.Length; operandIndex++)
            {
                IReference op = plusStatement.Operands[operandIndex];
                // Only non-null operands with KeepAlive are examined.
                if (op != null && op.KeepAlive)
                {
                    IIdent operand = op.Operand;
                    bool isTcsResettedDueToSpecialCheck = false;

                    // The rule below is decided by the type class of the operand's actual access
                    // info, not by the declared operand type.
                    TypeClass typeClass = this.ParamManager.GetActualInfos(operand, true).Type;

                    // String operands that are FC parameter accesses, and not field accesses, lose
                    // KeepAlive. Operands of these string types that are not an IInterfaceAccess
                    // keep their KeepAlive setting here.
                    if (typeClass == TypeClass.s5string  ||
                        typeClass == TypeClass.wstring  ||
                        typeClass == TypeClass.s5string7 ||
                        typeClass == TypeClass.s7string)
                    {
                        if ((operand as IInterfaceAccess)?.IsFCParaAccess() == true && !PlusExpandUtilities.IsFieldAccess(operand))
                        {
                            op.KeepAlive = false;
                            isTcsResettedDueToSpecialCheck = true;
                        }
                    }
                    // A conditional write to an operand that needs a slice sequence also loses
                    // KeepAlive.
                    if (plusStatement.Cond && plusStatement.IsWriteAccess(operandIndex) && PlusExpandUtilities.IsSliceSequenceNeeded(operand))
                    {
                        op.KeepAlive = false;
                        isTcsResettedDueToSpecialCheck = true;
                    }

                    // A DB block whose type class is a struct loses KeepAlive.
                    if (operand is IDBBlock && PlusExpandUtilities.IsStruct((operand as IDBBlock).Type.TypeClass))
                    {
                        op.KeepAlive = false;
                        isTcsResettedDueToSpecialCheck = true;
                    }


                    // Runs only when no earlier rule applied and the statement is linked. It scans
                    // the statements the dictionary returns for realUid from this index; the first
                    // operand with pointer direct access clears KeepAlive and stops both loops.
                    if (!isTcsResettedDueToSpecialCheck && realUid > -1)
                    {
                        bool pointerDirectAccessUsed = false;
                        List<IPlusStatement> statementList = statementUIdDictionary.GetStatementListFromUId(realUid, index);
                        foreach (IPlusStatement preStatement in statementList)
                        {
                            for (int preOperandIndex = 0; preOperandIndex < preStatement.Operands.Length; preOperandIndex++)
                            {
                                if (PlusExpandUtilities.isPtrDirectAccessUsed(preStatement, preOperandIndex))
                                {
                                    op.KeepAlive = false;
                                    isTcsResettedDueToSpecialCheck = true;
                                    pointerDirectAccessUsed = true;
                                    break;
                                }
                            }

                            if (pointerDirectAccessUsed)
                            {
                                break;
                            }
                        }
                    }

                    // Checked whatever the earlier rules decided: a storage operand whose member
                    // passes IsRefToFBT loses KeepAlive.
                    ISimaticStorage opAsSimaticStorage = plusStatement.Operands[operandIndex].Operand as ISimaticStorage;
                    if (opAsSimaticStorage != null && PlusExpandUtilities.IsRefToFBT(opAsSimaticStorage.GetMember()))
                    {
                        op.KeepAlive = false;
                        isTcsResettedDueToSpecialCheck = true;
                    }

                    // If any rule applied, a TCS resets its own link to (-1, -1). A real statement
                    // resets only the first TCS the dictionary links to it with this operand
                    // index.
                    if (isTcsResettedDueToSpecialCheck)
                    {
                        // Fix symmetrie
                        if (plusStatement.Operation == PlusOperator.TCS)
                        {
                            plusStatement.SetRealStatement(-1, -1);
                        }
                        else
                        {
                            List<IPlusStatement> statementListTcs = statementUIdDictionary.GetStatementListFromRealStatementUId(uId, index);
                            foreach (IPlusStatement tcsStatement in statementListTcs)
                            {
                                if (tcsStatement.Operation == PlusOperator.TCS && tcsStatement.RealStatOpdNumber == operandIndex)
                                {
                                    tcsStatement.SetRealStatement(-1, -1);
                                    break;
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Searches the expanded list backwards for the TCS's real statement, then appends a new
        /// TCS with the same UId, flags, condition and types, whose operand is the real statement's
        /// expanded operand at RealStatOpdNumber. Returns false without changes when the operand is
        /// a string char and the real statement is an array constructor.
        /// </summary>
        private bool ReplaceTCSOperand(IPlusStatement tcsStatement)
        {
            LinkedListNode<IBaseStatement> lastStatement = this.ExpandedLinkList.Last;

            for ( ; lastStatement != null; lastStatement = lastStatement.Previous)
            {
                IPlusStatement realStatement = lastStatement.Value as IPlusStatement;
                if (realStatement.UId == tcsStatement.RealStatUId)
                {
                    IIdent realStatementOperand = tcsStatement.Operands[0].Operand;
                    ActualAccessInfo actInfo = this.ParamManager.GetActualInfos(realStatementOperand, true);
                    if (actInfo.IsStringChar)
                    {
                        if (realStatement.Operation == PlusOperator.ARRAY_CTOR || realStatement.Operation == PlusOperator.ARRAY_UCTOR)
                        {
                            return false;
                        }
                    }

                    IPlusStatement expandedTCS = this.NewPlusStatement(PlusOperator.TCS, tcsStatement.Types);
                    expandedTCS.UId = tcsStatement.UId;
                    PlusExpandUtilities.CopyFlagsAndCondition(expandedTCS, tcsStatement);

                    IReference realStatementOperandReference = realStatement.Operands[tcsStatement.RealStatOpdNumber];
                    expandedTCS.SetOperand(0, tcsStatement.Operands[0].UId, realStatementOperandReference.Operand);
                    this.ExpandedLinkList.AddPStmntEnd(expandedTCS);
                    // End lifetimes are copied onto the new statement after it is appended, and
                    // the extended ident of the real statement's operand is released afterwards.
                    PlusExpandUtilities.CopyEndLifetimes(tcsStatement, expandedTCS);
                    this.ReleaseExtentedIdent(tcsStatement.RealStatUId, tcsStatement.RealStatOpdNumber);
                    break;
                }
            }
            // Reached on every path except the early false return, including when no real
            // statement was found; the exception below is raised only after the end lifetimes are
            // handled.
            PlusExpandUtilities.HandleEndLifetimes(tcsStatement.LifetimeEnds);
            if (lastStatement == null)
            {
                throw new PlusExpandException("The Realstatement was not found for the TCS statement.");
            }

            return true;
        }

        /// <summary>
        /// Creates temporary string init sequences for the lifetime starts. It takes the call
        /// info's lifetime starts, skipping nulls, when the statement has call info with block
        /// interface info and lifetime starts; otherwise it takes the statement's own
        /// LifetimeStarts, without filtering nulls.
        /// </summary>
        private void HandleTempString_TemporaryOnly(IPlusStatement plusStatement)
        {
            if (plusStatement.CallInfo != null && plusStatement.CallInfo.BlockInterfaceInfo != null && ((ICallInfoInternal)plusStatement.CallInfo).LifetimeStarts != null)
            {
                IList<IIdent> lifetimesCall = ((ICallInfoInternal)plusStatement.CallInfo).LifetimeStarts;
                foreach (IIdent tmpStringChar in lifetimesCall.Where(actIdent => actIdent != null))
                {
                    this.CheckAndCreateStringInitSequence_TemporaryOnly(tmpStringChar);
                }
            }
            else
            {
                if (plusStatement.LifetimeStarts != null)
                {
                    foreach (IIdent tmpStringChar in plusStatement.LifetimeStarts)
                    {
                        this.CheckAndCreateStringInitSequence_TemporaryOnly(tmpStringChar);
                    }
                }
            }
        }
    }
}
