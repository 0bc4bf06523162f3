using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Utils;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.DOLInternal.CompilerInternals;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Base class for all expanders of independet intermediate statements.
    /// </summary>
    public partial class PlusExpandBase
    {
        /// <summary>
        /// This holds the reserved idents used by the TCS handling.
        /// </summary>
        private IList<IIdent> m_TCSReservedList;
        
        /// <summary>
        /// Each read returns a new handler. No state is shared between two reads of this property.
        /// </summary>
        protected IMoveComplexDataArrayInfoHandler MoveComplexDataArrayInfoHandler
        {
            get
            {
                return new MoveComplexDataArrayInfoHandler();
            }
        }

        protected bool IsFlagTargetSupportingArrayLengthCodingInOptimizationInfo { get; set; }

        protected ICompileContext CompileContext
        {
            get;
            set;
        }

        protected ICompileContextServiceFactory CompileContextServiceFactory
        {
            get;
            set;
        }

        private readonly IPlusStatementFactory m_PlusStatementFactory;

        private readonly LabelManager m_LabelManager;

        /// <summary>
        /// Determines if the extended lifetime of address registers should be used.
        /// </summary>
        /// <remarks>
        /// This is only possible if the CodeGenPlus is used for FC-Symbols.
        /// </remarks>
        protected bool UseExtentedLifetime { get; set; }
        /// <summary>
        /// The key is a pair of ints holding a statement uid and an operand id. The value lists the
        /// idents whose lifetime is extended at that point. This applies only when
        /// UseExtentedLifetime is set.
        /// </summary>
        private readonly IDictionary<KeyValuePair<int, int>, IList<IIdent>> m_IdentExtentedLifetime = new Dictionary<KeyValuePair<int, int>, IList<IIdent>>();

        /// <summary>
        /// These are idents collected for release, kept apart from the ones released globally for
        /// calls.
        /// </summary>
        private readonly List<IIdent> m_IdentReleaseList = new List<IIdent>();
        private readonly List<IIdent> m_IdentCallGlobalReleaseList = new List<IIdent>();

        /// <summary>
        /// Local slot for the offset of address register 1.
        /// </summary>
        protected INativeIdent AR1OffsetLocalSlot { get; set; }

        /// <summary>
        /// Local slot for the offset of address register 2.
        /// </summary>
        protected INativeIdent AR2OffsetLocalSlot { get; set; }

        /// <summary>
        /// Local slot for the range of address register 1.
        /// </summary>
        protected INativeIdent AR1RangeLocalSlot { get; set; }

        /// <summary>
        /// Local slot for the range of address register 2.
        /// </summary>
        protected INativeIdent AR2RangeLocalSlot { get; set; }

        /// <summary>
        /// Idents that have to be replace by a given one.
        /// </summary>
        protected IDictionary<KeyValuePair<int, int>, IdentContainer> ReplacementIdents { get; set; } = new Dictionary<KeyValuePair<int, int>, IdentContainer>(new StmtIDPairComparer());

        // Repeats IdentContainer built from PlusExpandBase.NewIdentsAndLifetimes.cs, which is the shape the callers use
        // (ReplacedIdent, SliceAccess, OriginalIdent, three-argument constructor, as in PlusExpand.ExpandLocalGlobalAccess.cs);
        // this copy holds Ident and RefCount instead.
#if IDENTCONTAINER_OF_PLUSEXPANDBASE
        /// <summary>
        /// The container for the ident replacement.
        /// Verifies the reference count for replacementin this ident.
        /// </summary>
        protected class IdentContainer
        {
            public IIdent Ident { get; set; }

            public int RefCount { get; set; }

            /// <summary>
            /// RefCount counts how many replacements are still expected for Ident.
            /// </summary>
            public IdentContainer(IIdent ident, int refCount)
            {
                Ident = ident;
                RefCount = refCount;
            }

            public override string ToString()
            {
                return RefCount.ToString() + " replacements for '" + Ident.ToString() + "'.";
            }
        }
#endif

        /// <summary>
        /// Stack of contigous uids from innerst to outermost (these uids are the uids of the loop ending rep/nop statements) 
        /// </summary>
        protected Stack<int> ContextUIds { get; } = new Stack<int>();

        /// <summary>
        /// Are STL statements used?
        /// </summary>
        protected bool ContainsSTL { get; set; }

        /// <summary>
        /// The byte size by which the current Instruction List (that is expanded at the moment) is penalized.
        /// </summary>
        public int PenaltyBytes { get; set; }

        /// <summary>
        /// Expanded PLUS-statement list, doubly linked list to allow easy removal of statements.
        /// An access by the index is therefore not safe, but as the Expand methods are written mostly in a forward manner we do not have to
        /// worry about that.
        /// </summary>
        internal IExpandedPlusStatementList ExpandedLinkList { get; set; }

        /// <summary>
        /// A copy of the expanded statement list.
        /// </summary>
        public IList<IBaseStatement> ExpandedList
        {
            get
            {
                // Each read builds a new copy, so changes to the returned list do not affect the
                // expansion.
                return ExpandedLinkList.GetCopyOfResultList();
            }
        }

        /// <summary>
        /// Determines if the block, before expanded by FCExpander, contains any FCCalls.
        /// </summary>
        protected bool ContainsFcCall { get; set; }

        /// <summary>
        /// The address manager.
        /// </summary>
        protected NativeAddressManager AddressManager { get; set; }

        /// <summary>
        /// The statement that was added last to the expanded list.
        /// </summary>
        protected IPlusStatement LastAddedStatement { get { return ExpandedLinkList.LastAddedStatement; } }

        /// <summary>
        /// Local slot for actual callee instance pointer operand.
        /// </summary>
        protected INativeIdent LocalPtrCalleeInst { get; private set; }

        /// <summary>
        /// Local slot for actual runtime typesafe callee instance pointer operand.
        /// </summary>
        protected INativeIdent LocalPtrCalleeInstRtTypeSafe { get; private set; }

        /// <summary>
        /// Local slot for actual non runtime typesafe callee instance pointer operand.
        /// </summary>
        protected INativeIdent LocalPtrCalleeInstNRtTypeSafe { get; private set; }

        /// <summary>
        /// The parameter manager.
        /// </summary>
        protected ParameterManager ParamManager { get; set; }

        /// <summary>
        /// The ident manager.
        /// </summary>
        public Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager IdentManager { get; set; }

        /// <summary>
        /// The block that this expander is expanding.
        /// </summary>
        protected IBlock Caller { get; set; }
        
        /// <summary>
        /// Support for KeepAliveAddresses. Call this method BEFORE ExpandedLinkList.AddPStmntEnd so that the uid matches the statement that the 
        /// mark should be placed at.
        /// </summary>
        /// <param name="stmntUId"></param>
        /// <param name="opdId">Has to be the opdId of a HardwareAddress</param>
        protected void SetCurrentKeepAliveOperand(int stmntUId, int opdId)
        {
            m_CurrentKeepAliveOpd = new KeyValuePair<int, int>(stmntUId, opdId);
        }

        /// <summary>
        /// The key is the statement uid and the value is the operand id. Each call overwrites the
        /// previous pair, so only one keep-alive operand is pending at a time.
        /// </summary>
        private KeyValuePair<int, int> m_CurrentKeepAliveOpd;

        public long LanguageLevel { get; }

        /// <summary>
        /// A new creator is built on every access. It shares the statement factory and the uid
        /// source, so uids stay unique across creators.
        /// </summary>
        private PlusStatementCreator PlusStatementCreator => new PlusStatementCreator(m_PlusStatementFactory, GetNextStatementUID);

        /// <summary>
        /// The list of RIDs to exclude for a penalty-leak.
        /// </summary>
        private HashSet<int> m_RIDPenaltySet = null;

        /// <summary>
        /// Normal constructor for the <see cref="PlusExpandBase" />
        /// </summary>
        /// <remarks>
        /// providing caller and context is optional
        /// </remarks>
        /// <param name="plc">The plc.</param>
        /// <param name="identManager">The ident manager that is used for identiefing idents.</param>
        /// <param name="caller">The caller block, it is needed for symbolic info if only for debugging reasons</param>
        /// <param name="compileContext">the context of the compilation</param>
        /// <exception cref="System.ArgumentNullException">
        /// plc
        /// or
        /// identManager
        /// </exception>
        public PlusExpandBase(VELVOTROInfo plc,
            Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager,
            IBlock caller,
            ICompileContext compileContext)
        {
            // Only plc and identManager are required. The caller block and compile context may be
            // null, and a null caller turns off the STL check in InitExpand.
            if (plc == null)
            {
                throw new System.ArgumentNullException("plc");
            }

            if (identManager == null)
            {
                throw new System.ArgumentNullException("identManager");
            }

            IdentManager = identManager;
            ParamManager = new ParameterManager();
            AddressManager = new NativeAddressManager(IdentManager);
            m_PlusStatementFactory = new PlusStatementFactory();
            m_LabelManager = new LabelManager();
            Caller = caller;
            CompileContext = compileContext;
            CompileContextServiceFactory = new CompileContextServiceFactoryImpl();

            // The PLC is used only here to derive the language level. It is not kept after the
            // constructor.
            LanguageLevel = GetLanguageLevel(plc);
        }

        private static long GetLanguageLevel(VELVOTROInfo plc)
        {
            // The language level defaults to 1 when the compile attributes do not provide a
            // service-compile level.
            long languageLevel = 1;
            if (plc.MDD.CompileAttributes is IMDDPlusServiceCompile)
            {
                languageLevel = (plc.MDD.CompileAttributes as IMDDPlusServiceCompile).LanguageLevel;
            }
            return languageLevel;
        }

        /// <summary>
        /// Clean Up after ExpandSTaTPlus has expanded the block.
        /// </summary>
        protected virtual void InitExpand()
        {
            //Necessary because the block code generation can be done a second time if there are attempts to regenerate
            ExpandedLinkList = new ExpandedPlusStatementList();
            m_LabelManager.ClearLabelIds();
            // Without a caller block, the pre-expand procedures of the ident manager are skipped
            // and no STL check is made. ContainsSTL and the address register slots then keep
            // whatever values they already had.
            if (Caller != null)
            {
                IdentManager.DoPreExpandProcedures();

                ContainsSTL = CodeblockContainsSTL(Caller);

                // The four slots are created only for blocks with statement-list code, which can
                // use both address registers directly. Offsets use LOCALI and ranges use LOCALD,
                // with index 0 for register 1 and index 1 for register 2. Code that reads these
                // slots must check ContainsSTL first, because the slots are not created for other
                // blocks.
                if (ContainsSTL)
                {
                    AR1OffsetLocalSlot = IdentManager.IdentFactory.CreateNativeIdent(Location.LOCALI, OperandScope.BLOCKLOCAL, 0);
                    AR2OffsetLocalSlot = IdentManager.IdentFactory.CreateNativeIdent(Location.LOCALI, OperandScope.BLOCKLOCAL, 1);
                    AR1RangeLocalSlot = IdentManager.IdentFactory.CreateNativeIdent(Location.LOCALD, OperandScope.BLOCKLOCAL, 0);
                    AR2RangeLocalSlot = IdentManager.IdentFactory.CreateNativeIdent(Location.LOCALD, OperandScope.BLOCKLOCAL, 1);                    
                }
            }

            // The penalty set is dropped, not cleared, so it is rebuilt lazily for each new
            // expansion.
            PenaltyBytes = 0;
            m_RIDPenaltySet = null;
        }

        /// <summary>
        /// Registers the label of a label or jump statement at the label manager.
        /// </summary>
        /// <param name="plusStatement">The statement.</param>
        protected void HandleLabel(IPlusStatement plusStatement)
        {
            // Only the label position is decided here. LABEL, JMP and JMP_FAR keep their label in
            // operand 0. JMPC, JMPC_ENO, JMPCN and JMP_NZ keep it in operand 1. JMP_CMP, JMP_CMPN
            // and JMP_LOOP keep it in operand 2, after the two operands they use for the decision.
            // JMP_LIST and all other operators are not registered and keep -1.
            if (plusStatement == null)
            {
                throw new ArgumentNullException("plusStatement");
            }

            int labelIndex = -1;
            switch (plusStatement.Operation)
            {
                case PlusOperator.LABEL:
                    labelIndex = 0;
                    break;
                case PlusOperator.JMP:
                case PlusOperator.JMP_FAR:
                    labelIndex = 0;
                    break;
                case PlusOperator.JMP_CMP:
                    labelIndex = 2;
                    break;
                case PlusOperator.JMPCN:
                    labelIndex = 1;
                    break;
                case PlusOperator.JMP_CMPN:
                    labelIndex = 2;
                    break;
                case PlusOperator.JMP_NZ:
                    labelIndex = 1;
                    break;
                case PlusOperator.JMP_LOOP:
                    labelIndex = 2;
                    break;
                case PlusOperator.JMPC:
                case PlusOperator.JMPC_ENO:
                    labelIndex = 1;
                    break;
                case PlusOperator.JMP_LIST:
                    break;
            }

            // The operand is cast with "as", so a non-label operand at that position reaches
            // SetLabelId as null. The index must match the operand layout the statement creators
            // produce for each jump operator.
            if (labelIndex != -1)
            {
                ILabel label = plusStatement.Operands[labelIndex].Operand as ILabel;
                m_LabelManager.SetLabelId(label);
            }
        }

        /// <summary>
        /// Create a new plus statement with arbitrary flags and hardware types.
        /// </summary>
        /// <param name="operation">The operator.</param>
        /// <param name="flag">Flag of the statement.</param>
        /// <param name="types">The array of hardware types.</param>
        /// <param name="operands">The array of operands.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement NewPlusStatement(PlusOperator operation, OperationFlag flag, TypeClass[] types, params IIdent[] operands)
        {
            return PlusStatementCreator.NewPlusStatement(operation, flag, types, operands);
        }

        /// <summary>
        /// Create a new plus statement with arbitrary hardware types.
        /// </summary>
        /// <param name="operation">The operator.</param>
        /// <param name="types">The array of hardware types.</param>
        /// <param name="operands">The array of operands.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement NewPlusStatement(PlusOperator operation, TypeClass[] types, params IIdent[] operands)
        {
            return NewPlusStatement(operation, OperationFlag.Undef, types, operands);
        }

        /// <summary>
        /// Copies a plus statement.
        /// </summary>
        /// <param name="statement">The statement that has to be copied.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CopyStatement(IPlusStatement statement)
        {
            // The copy is appended to the end of the expanded list as it is created.
            return PlusStatementCreator.CopyStatement(statement, ExpandedLinkList.AddPStmntEnd);
        }

        /// <summary>
        /// Create a new plus statement.
        /// </summary>
        /// <param name="operation">The operator.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement NewPlusStatement(PlusOperator operation)
        {
            // No flag, types or operands are set for this statement.
            return NewPlusStatement(operation, OperationFlag.Undef, null, null);
        }

        /// <summary>
        /// helper method to avoid casts
        /// </summary>
        /// <param name="types">The types that have to added to the array.</param>
        /// <returns>The array of hardware types.</returns>
        protected static TypeClass[] TypeArray(params TypeClass[] types)
        {
            // The params array is returned unchanged, so callers can write TypeArray(a, b) without
            // building the array by hand.
            return types;
        }

        /// <summary>
        /// Create new Plus statement for STR_GET.
        /// </summary>
        /// <param name="eno">Write through flag.</param>
        /// <param name="cond">Conditional flag.</param>
        /// <param name="destType">Type of destination.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="srcType">Type of source.</param>
        /// <param name="src">The source.</param>
        /// <param name="posType">Type of position.</param>
        /// <param name="pos">The position.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateSTR_GET(bool eno, bool cond, TypeClass destType, IIdent dest,
            TypeClass srcType, IIdent src, TypeClass posType, IIdent pos)
        {
            // Only UINT or CHAR destinations are accepted. Any other destination type throws
            // PlusExpandException.
            switch (destType)
            {
            case TypeClass.UINT:
            case TypeClass.CHAR:
                OperationFlag flag = OperationFlag.Undef;
                // Eno is assigned first and Cond is ORed on top. With both set, the flag holds Eno
                // and Cond; with neither set, it stays Undef.
                if (eno)
                {
                    flag = OperationFlag.Eno;
                }
                if (cond)
                {
                    flag |= OperationFlag.Cond;
                }
                return NewPlusStatement(PlusOperator.STR_GET, flag,
                    TypeArray(destType, srcType, posType),
                    dest, src, pos);
            default:
                throw new PlusExpandException("Source has invalid type.");
            }
        }

        /// <summary>
        /// Create new Plus statement for STR_COPY.
        /// </summary>
        /// <param name="destType">Type of destination.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="srcType">Type of source.</param>
        /// <param name="src">The source.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateSTR_COPY(TypeClass destType, IIdent dest,
            TypeClass srcType, IIdent src)
        {
            return NewPlusStatement(PlusOperator.STR_COPY,
                TypeArray(destType, srcType),
                dest, src);
        }

        /// <summary>
        /// Create new Plus statement for STR_SET.
        /// </summary>
        /// <param name="eno">Write through flag.</param>
        /// <param name="cond">Conditional flag.</param>
        /// <param name="destType">Type of destination.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="srcType">Type of source.</param>
        /// <param name="src">The source.</param>
        /// <param name="posType">Type of position.</param>
        /// <param name="pos">The position.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateSTR_SET(bool eno, bool cond, TypeClass destType, IIdent dest,
            TypeClass srcType, IIdent src, TypeClass posType, IIdent pos)
        {
            // This switch checks the source type, which must be UINT or CHAR. Any other type
            // throws.
            switch (srcType)
            {
            case TypeClass.UINT:
            case TypeClass.CHAR:
                // The flag is built the same way as in CreateSTR_GET.
                OperationFlag flag = OperationFlag.Undef;
                if (eno)
                {
                    flag = OperationFlag.Eno;
                }
                if (cond)
                {
                    flag |= OperationFlag.Cond;
                }
                return NewPlusStatement(PlusOperator.STR_SET, flag,
                    TypeArray(destType, srcType, posType),
                    dest, src, pos);
            default:
                throw new PlusExpandException("Destination has invalid type.");
            }
        }
        /// <summary>
        /// Create new Plus statement for LD_Q.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="src">The source.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateLD_Q(TypeClass type, IIdent src)
        {
            return NewPlusStatement(PlusOperator.LD_Q, TypeArray(type), src);
        }

        /// <summary>
        /// Create new Plus statement for ET.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="src">The source.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateET(TypeClass type, IIdent dest, IIdent src)
        {
            return NewPlusStatement(PlusOperator.ET, TypeArray(type), dest, src);
        }

        /// <summary>
        /// Create new plus statement for A_ST.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateA_ST(IIdent src, IIdent dest)
        {
            return NewPlusStatement(PlusOperator.A_ST, null, src, dest);
        }

        /// <summary>
        /// Create a new plus statement for ST.
        /// </summary>
        /// <param name="dest">The destination.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateST(IIdent dest)
        {
            return NewPlusStatement(PlusOperator.ST, null, dest);
        }

        /// <summary>
        /// Create a new plus statement for NADDR.
        /// </summary>
        /// <param name="ptr">The source pointer.</param>
        /// <param name="dbNo">The data block number.</param>
        /// <param name="area">The area.</param>
        /// <param name="offset">The value of the offset.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateNADDR(IIdent ptr, IIdent dbNo, Area area, IIdent offset)
        {
            // Only the T4, DB, DI and LocalI areas are accepted. Any other area throws before a
            // statement is created.
            switch (area)
            {
                case Area.T4:
                case Area.DB:
                case Area.DI:
                case Area.LocalI:
                    break;
                default:
                    throw new PlusExpandException("Area not allowed: " + area.ToString());
            }
            return NewPlusStatement(PlusOperator.NADDR, null,
                ptr, dbNo, NewAreaAccess(area), offset);
        }

        /// <summary>
        /// Create a new plus statement for MOVE_DBNO.
        /// </summary>
        /// <param name="dest">The destination.</param>
        /// <param name="ptr">The source.</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateMOVE_DBNO(IIdent dest, INativeIdent ptr)
        {
            // Both operands are checked before the statement is created, so a null operand throws
            // ArgumentNullException here and does not become a statement with a null operand.
            if (ptr == null)
            {
                throw new ArgumentNullException("ptr");
            }

            if (dest == null)
            {
                throw new ArgumentNullException("dest");
            }

            return NewPlusStatement(PlusOperator.MOVE_DBNO, null, dest, ptr);
        }

        /// <summary>
        /// Create a new plus statement for MOVE.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="src">The source</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateMOVE(TypeClass type, IIdent dest, IIdent src)
        {
            // A BIT move becomes MOVEBIT without a type array. Any other type becomes MOVE with
            // its basic type, so for example two widths with the same basic type produce the same
            // MOVE type.
            if (type == TypeClass.BIT)
            {
                return NewPlusStatement(PlusOperator.MOVEBIT, null, dest, src);
            }
            else
            {
                return NewPlusStatement(PlusOperator.MOVE,
                    TypeArray(PlusExpandUtilities.GetBasicType(type)),
                    dest, src);
            }
        }

        /// <summary>
        /// Create a new plus statement for MOVE_INDEX.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="area">
        /// The data area.
        /// </param>
        /// <param name="number">
        /// DB-number or area pointer.
        /// </param>
        /// <param name="stamp">
        /// Total stamp.
        /// </param>
        /// <param name="index">
        /// Index value, usually an indirect reference operand.
        /// </param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateMOVE_INDEX(IIdent type, IIdent area, IIdent number, IIdent stamp, IIdent index)
        {
            // All five operands are idents, and no hardware types are given.
            return NewPlusStatement(PlusOperator.MOVE_INDEX, Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand.OperationFlag.Undef, null, type, area, number, stamp, index);
        }

        /// <summary>
        /// Create a new plus statement for SET_RLO.
        /// </summary>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateSET_RLO()
        {
            return NewPlusStatement(PlusOperator.SET_RLO);
        }

        /// <summary>
        /// creates a new plus statement for offset initialization
        /// </summary>
        /// <param name="offsetSlot">the offset slot</param>
        /// <param name="lower">the lower bound for initialization</param>
        /// <param name="upper">the upper bound</param>
        /// <param name="size">the size of the structure</param>
        /// <param name="indexType">the type of the index operand</param>
        /// <param name="indexIdent">the index ident</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateOFFSET_FOR_INDEX_INIT(INativeIdent offsetSlot, int lower, int upper, int size, TypeClass indexType, IIdent indexIdent)
        {
            // The bounds and size are wrapped as 32-bit DINT constants. The index type is reduced
            // to its base type, so for example lower 1, upper 10 and size 4 become three DINT
            // constants ahead of the index ident.
            return NewPlusStatement(PlusOperator.OFFSET_FOR_INDEX_INIT, TypeArray(indexType.HWTypeToBaseType()), offsetSlot, NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, lower), NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, upper), NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, size), indexIdent);
        }

        /// <summary>
        /// creates a new plus statement for offset initialization
        /// </summary>
        /// <param name="offsetSlot">the offset slot</param>
        /// <param name="lower">the lower bound for initialization</param>
        /// <param name="upper">the upper bound</param>
        /// <param name="size">the size of the structure</param>
        /// <param name="indexType">the type of the index operand</param>
        /// <param name="indexIdent">the index ident</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateOFFSET_FOR_INDEX_INIT_2(INativeIdent offsetSlot, int lower, int upper, int size, TypeClass indexType, IIdent indexIdent)
        {
            // The layout matches CreateOFFSET_FOR_INDEX_INIT; only the operator differs.
            return NewPlusStatement(PlusOperator.OFFSET_FOR_INDEX_INIT_2, TypeArray(indexType.HWTypeToBaseType()), offsetSlot, NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, lower), NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, upper), NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, size), indexIdent);
        }

        /// <summary>
        /// creates a new plus statement for OFFSET_FOR_INDEX
        /// </summary>
        /// <param name="offsetSlot">the offset slot</param>
        /// <param name="lower">the lower bound for initialization</param>
        /// <param name="upper">the upper bound</param>
        /// <param name="size">the size of the structure</param>
        /// <param name="indexType">the type of the index operand</param>
        /// <param name="indexIdent">the index ident</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateOFFSET_FOR_INDEX(INativeIdent offsetSlot, int lower, int upper, int size, TypeClass indexType, IIdent indexIdent)
        {
            // The operand order is slot, lower, upper, size, index, the same as in the init
            // variants.
            return NewPlusStatement(PlusOperator.OFFSET_FOR_INDEX, TypeArray(indexType.HWTypeToBaseType()), offsetSlot, NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, lower), NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, upper), NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, size), indexIdent);
        }

        /// <summary>
        /// creates a new plus statement for OFFSET_FOR_INDEX_2
        /// </summary>
        /// <param name="offsetSlot">the offset slot</param>
        /// <param name="lower">the lower bound for initialization</param>
        /// <param name="upper">the upper bound</param>
        /// <param name="size">the size of the structure</param>
        /// <param name="indexType">the type of the index operand</param>
        /// <param name="indexIdent">the index ident</param>
        /// <returns>The new created statement.</returns>
        protected IPlusStatement CreateOFFSET_FOR_INDEX_2(INativeIdent offsetSlot, int lower, int upper, int size, TypeClass indexType, IIdent indexIdent)
        {
            // The layout is the same as in CreateOFFSET_FOR_INDEX, with the _2 operator.
            return NewPlusStatement(PlusOperator.OFFSET_FOR_INDEX_2, TypeArray(indexType.HWTypeToBaseType()), offsetSlot, NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, lower), NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, upper), NewNativeConstant(TypeClass.DINT, OperandWidth.WIDTH32, size), indexIdent);
        }
    }
}
