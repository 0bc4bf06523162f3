/*
 * Manages the identifiers a code block's compile run needs: a per-block add-info manager, a table
 * of pre-built native register and pointer identifiers, and the sizes of the block's classic and
 * type-safe local stacks. A compile run calls DoPreCompileProcedures first, which builds the
 * add-info manager and the native ident table that GetNativeIdent reads. DoPreExpandProcedures
 * then seeds the add-info callee list and resets the local stack to its current maximum.
 * DoPostCompileProcedures ends the run by writing the rounded stack lengths into the code block
 * and checking their limit. Purge drops the table again, and Dispose releases the cached add-info
 * manager and code block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentManagerProxy;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DACFacade;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    using Siemens.Automation.CommonServices;
    using TypeClass = Types.DOLExternal.TypeSystem.TypeClass;
    using MC7plus = CodeGenPlus.DOLExternal.MC7plus;

    /// <summary>
    /// Adds the compile-time native ident table and local stack checks to the temporary ident
    /// manager it derives from; most public members first call EnsureNotInReadOnlyMode.
    /// </summary>
    internal class CompileIdentManager : TmpIdentManager, ICompileIdentManagerInternalBase
    {
        /// <summary>
        /// Set only by InitAddinfoManager during DoPreCompileProcedures, so it stays null when the
        /// context object is not a block or has no ICodeBlock.
        /// </summary>
        private IAddInfoManager m_AddInfoManager = null;

        private IList<INativeIdent>[,] m_IdentResources = null;
        /// <summary>
        /// Replaced by a new empty list each time the native resources are built, and cleared by
        /// Purge.
        /// </summary>
        private List<INativeIdent> m_VirtualIdentList = null;

        /// <summary>
        /// Lazily cached by the CodeBlock property and released by Dispose.
        /// </summary>
        private ICodeBlock m_CodeBlock = null;

        internal IList<INativeIdent>[,] IdentResources
        {
            get
            {
                return m_IdentResources;
            }
        }

        internal List<INativeIdent> VirtualIdentList
        {
            get
            {
                return m_VirtualIdentList;
            }
        }

        /// <summary>
        /// Returns null when the factory is not a CompileIdentFactory; Init creates one before
        /// base.Init so this cast succeeds for idents built during compile.
        /// </summary>
        internal CompileIdentFactory MyIdentFactory
        {
            get
            {
                return m_IdentFactory as CompileIdentFactory;
            }
        }

        protected ICodeBlock CodeBlock
        {
            get
            {
                // A null result from the lookup is not cached, so the lookup runs again on each
                // access until it returns a code block.
                if (m_CodeBlock == null)
                {
                    m_CodeBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(ExternalContext.ContextObject) as ICodeBlock;
                }

                return m_CodeBlock;
            }
        }

        public CompileIdentManager(ICoreObject theBlock, Func<IRequiredServices_ForBaseIdentManager> getRequiredServicesFunc)
            : this(theBlock, (TmpIdentManagerProxy)null, getRequiredServicesFunc)
        {
        }

        public CompileIdentManager(ICoreObject theBlock, TmpIdentManagerProxy tmpIdentManagerProxy, Func<IRequiredServices_ForBaseIdentManager> getRequiredServicesFunc)
            : base(theBlock, tmpIdentManagerProxy, getRequiredServicesFunc)
        {
        }

        /// <summary>
        /// The getter refuses access in read-only mode and returns null if InitAddinfoManager found
        /// no code block.
        /// </summary>
        public IAddInfoManager AddInfoManager
        {
            get
            {
                EnsureNotInReadOnlyMode();

                return this.m_AddInfoManager;
            }

            internal set { this.m_AddInfoManager = value; }
        }

        /// <summary>
        /// True from the moment InitNativeIdentResources allocates the table, even if that method
        /// later returns false, until Purge clears it.
        /// </summary>
        public bool InsideCompileProcedures
        {
            get
            {
                return m_IdentResources != null;
            }
        }

        /// <summary>
        /// Returns the pre-built native ident in a table cell, or null when the cell was never
        /// assigned or the number is outside its list; DoPreCompileProcedures must have run first,
        /// since the table is null before that.
        /// </summary>
        public INativeIdent GetNativeIdent(MC7plus.Location location, OperandScope scope, int number)
        {
            EnsureNotInReadOnlyMode();

            // Cells never assigned stay null, for example Global scope at the OD location, or any
            // System location other than OD.
            IList<INativeIdent> identList = m_IdentResources[(int)scope, (int)location];

            if (identList == null)
            {
                return null;
            }

            // Example: Global GS32 holds numGlobalDoubleWord entries but only indices 0 to 5 are
            // filled, so number 6 passes this check and returns a null slot.
            if (number < 0 || number >= identList.Count)
            {
                return null;
            }

            return identList[number];
        }

        /// <summary>
        /// Builds the add-info manager, then the native ident table, then seeds the local stack
        /// maximum; returns false only when the native resources cannot be built, and throws when
        /// the Global GS32 list is missing.
        /// </summary>
        public bool DoPreCompileProcedures()
        {
            EnsureNotInReadOnlyMode();

            // Must run before InitNativeIdentResources, which looks up the member root and creates
            // idents through this manager's factory.
            InitAddinfoManager();

            if (!InitNativeIdentResources())
                return false;

            IList<INativeIdent> gs32identList = m_IdentResources[(int)OperandScope.Global, (int)MC7plus.Location.GS32];

            if (gs32identList == null)
                throw new PlcLanguages.IdentManager.IdentManagerException("IdentList GS32 = null");

            // Index 1 of the Global GS32 list is the ident created by the double-word loop with
            // the AR2 name; it is marked as not a destination operand.
            gs32identList[1].IsDest = false;

            // RefreshMaxLStack needs the code block, so the initial stack value is only set when
            // one exists.
            if (CodeBlock != null)
            {
                RefreshMaxLStack(); // we dont know the state at this stage. we need an initial LStack value.
            }

            return true;
        }

        /// <summary>
        /// Requires DoPreCompileProcedures to have created AddInfoManager, otherwise the first call
        /// dereferences null.
        /// </summary>
        public bool DoPreExpandProcedures()
        {
            EnsureNotInReadOnlyMode();

            AddInfoManager.InitializeCalleeListFromIdentManager();

            // Captures the current maximum sizes of both stacks as their initial sizes, so the
            // reset below starts the expand phase from the values reached so far.
            ClassicLStackInitSize = base.GetMaxClassicLStack();
            TypeSafeLStackInitSize = base.GetMaxTypeSafeLStack();

            ResetLStackToInit();

            return true;
        }

        /// <summary>
        /// The result is only the outcome of the local stack limit check.
        /// </summary>
        public bool DoPostCompileProcedures()
        {
            EnsureNotInReadOnlyMode();

            return CheckLStackUsage();
        }

        /// <summary>
        /// Rounds both local stack sizes from bits to whole bytes, writes them to the code block,
        /// and fails when either exceeds 65535 bytes.
        /// </summary>
        private bool CheckLStackUsage()
        {
            // Non-plus PLCs skip the check and leave the code block's stack lengths unchanged.
            if (IsPlusPLC == false)
            {
                return true;
            }

            uint maxClassicLStackBits = (uint)this.GetMaxClassicLStack();
            uint maxTypeSafeLStackBits = (uint)this.GetMaxTypeSafeLStack();

            // Example: 17 classic bits round up to 24, giving 3 bytes.
            uint classicLStackBits = PlcLanguages.Public.BlockInterface.TypeDataUtilities.RoundUp(maxClassicLStackBits, 8);

            // Type-safe local stack
            if (Is1500PLC || Is1200G2PLC)
            {
                // on S7-1500 and S7-1200 the type-safe local stack is aligned to 64-bit boundaries
                maxTypeSafeLStackBits = PlcLanguages.Public.BlockInterface.TypeDataUtilities.RoundUp(maxTypeSafeLStackBits, 64);
            }
            else
            {
                // on other PLCs the type-safe local stack is aligned to 8-bit boundaries
                maxTypeSafeLStackBits = PlcLanguages.Public.BlockInterface.TypeDataUtilities.RoundUp(maxTypeSafeLStackBits, 8);
            }

            // Example for the type-safe stack: 65 bits become 128 bits (16 bytes) on the 64-bit
            // aligned targets and 72 bits (9 bytes) on others.
            uint maxClassicLStackBytes = classicLStackBits / 8;
            uint maxTypeSafeLStackBytes = maxTypeSafeLStackBits / 8;

            // The lengths are stored before the limit check, so the code block keeps them even
            // when the check fails.
            this.CodeBlock.LocalClassicDataLength = maxClassicLStackBytes;
            this.CodeBlock.LocalTypesafeDataLength = maxTypeSafeLStackBytes;

            // 65535 is the largest value a 16-bit unsigned length can hold; either stack above it
            // fails the post-compile step.
            if (maxClassicLStackBytes > 65535 || maxTypeSafeLStackBytes > 65535)
            {
                this.LogError("BL_RESOURCE_INSUFFICIENCY");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Logging is skipped without error when the code block has no feedback context.
        /// </summary>
        private void LogError(string messageId)
        {
            if (CodeBlock.FeedbackContext == null)
            {
                return;
            }

            // The message carries no arguments, only the message id.
            MessageCellParameters messageCellParameters = new MessageCellParameters(null, null, true, new object[0]);

            CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", messageId, DisplayStrategy.Log, messageCellParameters);
        }

        /// <summary>
        /// A lazy iterator over all idents in the dictionary: nothing runs, and no read-only check
        /// is made, until the caller enumerates it, and only data block, block interface and method
        /// block idents are yielded.
        /// </summary>
        public IEnumerable<IIdent> GetCalleeListForPlusExpand()
        {
            foreach (IIdent ident in IdentDictionaryFacade.GetEnumeratorForAllIdents())
            {
                if (ident is IDBBlock ||
                    ident is IBlockInterfaceInfo ||
                    ident is IMTHBlock)
                {
                    yield return ident;
                }
            }
        }

        /// <summary>
        /// Delegates to the add-info manager, which must exist, so DoPreCompileProcedures must have
        /// run.
        /// </summary>
        public int GetSignatureIndex(IIdent signatureIdent)
        {
            EnsureNotInReadOnlyMode();

            return AddInfoManager.GetSignatureIndex(signatureIdent);
        }

        public override void Purge()
        {
            m_IdentResources = null;
            m_VirtualIdentList = null;

            base.Purge();
        }

        /// <summary>
        /// A fully initialized manager returns at once, so the factory and base state are built
        /// only once.
        /// </summary>
        protected override void Init()
        {
            if (m_IdentManagerInitState == InitializationState.Full)
            {
                return;
            }

            // An existing factory, of any type, is kept.
            if (m_IdentFactory == null)
            {
                m_IdentFactory = new CompileIdentFactory(this, m_AlarmService);
            }

            base.Init();
        }

        /// <summary>
        /// Repeated calls return early once the base marks the manager disposed; the local
        /// references are dropped after the base dispose.
        /// </summary>
        public override void Dispose()
        {
            if (base.IsDisposed)
            {
                return;
            }

            base.Dispose();

            m_AddInfoManager = null;
            m_CodeBlock = null;
        }

        /// <summary>
        /// Leaves AddInfoManager untouched when the context object is not a block or has no
        /// ICodeBlock business logic block.
        /// </summary>
        private void InitAddinfoManager()
        {
            if (this.Context.ExternalContext.ContextObject_IsABlock)
            {
                ICodeBlock codeBlock = (IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(ExternalContext.ContextObject) as ICodeBlock);

                if (codeBlock != null)
                {
                    AddInfoManager = ExtractionInterface.CreateAddInfoManager(codeBlock);
                }
            }
        }

        /// <summary>
        /// Allocates the [scope, location] table, fills the fixed register and pointer idents, and
        /// appends the block's native local pointers; returns false when a member root exists
        /// without offsets or without a local stack, after the table has already been assigned.
        /// </summary>
        private bool InitNativeIdentResources()
        {
            // The virtual list is rebuilt empty on each call.
            m_VirtualIdentList = new List<INativeIdent>();

            // These counts size the slot arrays for non-plus PLCs; on a plus PLC they are all
            // replaced by the values reported by the MDD service.
            uint numGlobalBit = 16;
            uint numGlobalByte = 0;
            uint numGlobalWord = 0;
            uint numGlobalDoubleWord = 8;
            uint numGlobalStatusWord = 0;
            uint numGlobalDataBlock = 0;

            uint numLocalBit = 64;
            uint numLocalByte = 32;
            uint numLocalWord = 32;
            uint numLocalDoubleWord = 32;
            uint numLocalStatusWord = 8;
            uint numLocalDataBlock = 6;

            uint numDirectBit = 64;
            uint numDirectByte = 64;
            uint numDirectWord = 64;
            uint numDirectDoubleWord = 64;
            uint numDirectStatusWord = 64;
            uint numDirectDataBlock = 32;
            uint numDirectPointer = 64;

            uint numParameterBit = 64;
            uint numParameterByte = 64;
            uint numParameterWord = 64;
            uint numParameterDoubleWord = 64;
            uint numParameterStatusWord = 64;
            uint numParameterDataBlock = 32;
            uint numParameterPointer = 64;

            // A plus PLC without an IMDDPlusServiceEdit edit-attribute service cannot size the
            // slots, so the method throws instead of using the defaults.
            if (IsPlusPLC)
            {
                IMDDPlusServiceEdit plusMDDService = MddService.EditAttributes as IMDDPlusServiceEdit;
                if (plusMDDService == null)
                    throw new PlcLanguages.IdentManager.IdentManagerException("plusMDDService = null");

                numGlobalBit = plusMDDService.NativeSlotsGlobal[0];
                numGlobalByte = plusMDDService.NativeSlotsGlobal[1];
                numGlobalWord = plusMDDService.NativeSlotsGlobal[2];
                numGlobalDoubleWord = plusMDDService.NativeSlotsGlobal[3];
                numGlobalStatusWord = plusMDDService.NativeSlotsGlobal[4];
                numGlobalDataBlock = plusMDDService.NativeSlotsGlobal[5];

                numLocalBit = plusMDDService.NativeSlotsLocal[0];
                numLocalByte = plusMDDService.NativeSlotsLocal[1];
                numLocalWord = plusMDDService.NativeSlotsLocal[2];
                numLocalDoubleWord = plusMDDService.NativeSlotsLocal[3];
                numLocalStatusWord = plusMDDService.NativeSlotsLocal[4];
                numLocalDataBlock = plusMDDService.NativeSlotsLocal[5];

                numDirectBit = plusMDDService.NativeSlotsParameter[0];
                numDirectByte = plusMDDService.NativeSlotsParameter[1];
                numDirectWord = plusMDDService.NativeSlotsParameter[2];
                numDirectDoubleWord = plusMDDService.NativeSlotsParameter[3];
                numDirectStatusWord = plusMDDService.NativeSlotsParameter[4];
                numDirectDataBlock = plusMDDService.NativeSlotsParameter[5];
                numDirectPointer = plusMDDService.NativeSlotsParameter[6];

                numParameterBit = plusMDDService.NativeSlotsParameter[0];
                numParameterByte = plusMDDService.NativeSlotsParameter[1];
                numParameterWord = plusMDDService.NativeSlotsParameter[2];
                numParameterDoubleWord = plusMDDService.NativeSlotsParameter[3];
                numParameterStatusWord = plusMDDService.NativeSlotsParameter[4];
                numParameterDataBlock = plusMDDService.NativeSlotsParameter[5];
                numParameterPointer = plusMDDService.NativeSlotsParameter[6];
            }

            // Array elements start as null; only the slots filled by the loops below hold idents,
            // and GetFreeNumber treats a null slot as free.
            INativeIdent[] globalBit = new NativeIdent[numGlobalBit];
            INativeIdent[] globalByte = new NativeIdent[numGlobalByte];
            INativeIdent[] globalWord = new NativeIdent[numGlobalWord];
            INativeIdent[] globalDoubleWord = new NativeIdent[numGlobalDoubleWord];
            INativeIdent[] globalStatusWord = new NativeIdent[numGlobalStatusWord];
            INativeIdent[] globalDataBlock = new NativeIdent[numGlobalDataBlock];

            INativeIdent[] localBit = new NativeIdent[numLocalBit];
            INativeIdent[] localByte = new NativeIdent[numLocalByte];
            INativeIdent[] localWord = new NativeIdent[numLocalWord];
            INativeIdent[] localDoubleWord = new NativeIdent[numLocalDoubleWord];
            INativeIdent[] localStatusWord = new NativeIdent[numLocalStatusWord];
            INativeIdent[] localDataBlock = new NativeIdent[numLocalDataBlock];
            // The local OD cell is a growable list, unlike the fixed arrays, so local pointers can
            // be appended to it.
            List<INativeIdent> localOD = new List<INativeIdent>();

            INativeIdent[] directBit = new NativeIdent[numDirectBit];
            INativeIdent[] directByte = new NativeIdent[numDirectByte];
            INativeIdent[] directWord = new NativeIdent[numDirectWord];
            INativeIdent[] directDoubleWord = new NativeIdent[numDirectDoubleWord];
            INativeIdent[] directStatusWord = new NativeIdent[numDirectStatusWord];
            INativeIdent[] directDataBlock = new NativeIdent[numDirectDataBlock];
            INativeIdent[] directPointer = new NativeIdent[numDirectPointer];

            INativeIdent[] parameterBit = new NativeIdent[numParameterBit];
            INativeIdent[] parameterByte = new NativeIdent[numParameterByte];
            INativeIdent[] parameterWord = new NativeIdent[numParameterWord];
            INativeIdent[] parameterDoubleWord = new NativeIdent[numParameterDoubleWord];
            INativeIdent[] parameterStatusWord = new NativeIdent[numParameterStatusWord];
            INativeIdent[] parameterDataBlock = new NativeIdent[numParameterDataBlock];
            INativeIdent[] parameterPointer = new NativeIdent[numParameterPointer];

            // Exactly seven system pointers, matching the loop that fills indices 0 to 6.
            INativeIdent[] systemPointer = new NativeIdent[7];

            // The table is sized from the highest scope and location used, OperandScope.System and
            // GSPTR_DB, so any larger enum value would index outside it.
            m_IdentResources = new IList<INativeIdent>[(int)OperandScope.System + 1, (int)MC7plus.Location.GSPTR_DB + 1];
            m_IdentResources[(int)OperandScope.Local, (int)MC7plus.Location.OD] = localOD;
            m_IdentResources[(int)OperandScope.Local, (int)MC7plus.Location.GLOBAL_BIT] = localBit;
            m_IdentResources[(int)OperandScope.Local, (int)MC7plus.Location.GS8] = localByte;
            m_IdentResources[(int)OperandScope.Local, (int)MC7plus.Location.GS16] = localWord;
            m_IdentResources[(int)OperandScope.Local, (int)MC7plus.Location.GS32] = localDoubleWord;
            m_IdentResources[(int)OperandScope.Local, (int)MC7plus.Location.GSTW] = localStatusWord;
            m_IdentResources[(int)OperandScope.Local, (int)MC7plus.Location.GSPTR_DB] = localDataBlock;

            m_IdentResources[(int)OperandScope.Global, (int)MC7plus.Location.GLOBAL_BIT] = globalBit;
            m_IdentResources[(int)OperandScope.Global, (int)MC7plus.Location.GS8] = globalByte;
            m_IdentResources[(int)OperandScope.Global, (int)MC7plus.Location.GS16] = globalWord;
            m_IdentResources[(int)OperandScope.Global, (int)MC7plus.Location.GS32] = globalDoubleWord;
            m_IdentResources[(int)OperandScope.Global, (int)MC7plus.Location.GSTW] = globalStatusWord;
            m_IdentResources[(int)OperandScope.Global, (int)MC7plus.Location.GSPTR_DB] = globalDataBlock;

            m_IdentResources[(int)OperandScope.Parameter, (int)MC7plus.Location.OD] = parameterPointer;
            m_IdentResources[(int)OperandScope.Parameter, (int)MC7plus.Location.GLOBAL_BIT] = parameterBit;
            m_IdentResources[(int)OperandScope.Parameter, (int)MC7plus.Location.GS8] = parameterByte;
            m_IdentResources[(int)OperandScope.Parameter, (int)MC7plus.Location.GS16] = parameterWord;
            m_IdentResources[(int)OperandScope.Parameter, (int)MC7plus.Location.GS32] = parameterDoubleWord;
            m_IdentResources[(int)OperandScope.Parameter, (int)MC7plus.Location.GSTW] = parameterStatusWord;
            m_IdentResources[(int)OperandScope.Parameter, (int)MC7plus.Location.GSPTR_DB] = parameterDataBlock;

            m_IdentResources[(int)OperandScope.Direct, (int)MC7plus.Location.OD] = directPointer;
            m_IdentResources[(int)OperandScope.Direct, (int)MC7plus.Location.GLOBAL_BIT] = directBit;
            m_IdentResources[(int)OperandScope.Direct, (int)MC7plus.Location.GS8] = directByte;
            m_IdentResources[(int)OperandScope.Direct, (int)MC7plus.Location.GS16] = directWord;
            m_IdentResources[(int)OperandScope.Direct, (int)MC7plus.Location.GS32] = directDoubleWord;
            m_IdentResources[(int)OperandScope.Direct, (int)MC7plus.Location.GSTW] = directStatusWord;
            m_IdentResources[(int)OperandScope.Direct, (int)MC7plus.Location.GSPTR_DB] = directDataBlock;

            m_IdentResources[(int)OperandScope.System, (int)MC7plus.Location.OD] = systemPointer;

            Int32 i;

            // locationType is reassigned once to GS32 and once to OD; the pointer, system and
            // local pointer loops below all use OD.
            MC7plus.Location locationType = MC7plus.Location.GLOBAL_BIT;

            // Fills Global bits 0 to 8, so the global bit array needs at least nine slots or the
            // assignment throws IndexOutOfRangeException.
            for (i = 0; i <= 8; ++i)
            {
                string name;
                switch (i)
                {
                    case 0:
                        name = string.Format("\"NativeIdent {0} NFL", (uint)i);
                        break;
                    case 1:
                        name = string.Format("\"NativeIdent {0} RLO", (uint)i);
                        break;
                    case 2:
                        name = string.Format("\"NativeIdent {0} STA", (uint)i);
                        break;
                    case 3:
                        name = string.Format("\"NativeIdent {0} OR", (uint)i);
                        break;
                    case 4:
                        name = string.Format("\"NativeIdent {0} OS", (uint)i);
                        break;
                    case 5:
                        name = string.Format("\"NativeIdent {0} OV", (uint)i);
                        break;
                    case 6:
                        name = string.Format("\"NativeIdent {0} A0", (uint)i);
                        break;
                    case 7:
                        name = string.Format("\"NativeIdent {0} A1", (uint)i);
                        break;
                    case 8:
                        name = string.Format("\"NativeIdent {0} BR", (uint)i);
                        break;
                    default: // GlobalBit
                        name = string.Format("\"NativeIdent {0} GLOBAL_BIT_{1}", (uint)i, (uint)i);
                        break;
                }

                globalBit[i] = CreateNativeIdent(name,
                                  (uint)i, // number
                                  TypeClass.BOOL,
                                  OperandScope.Global,
                                  locationType,
                                  ParentSpecificStatement.None);
            }

            // Fills Global GS32 indices 0 to 5: indices 0 and 1 get AR names numbered i + 1, and 2
            // to 5 get ACCU names numbered i - 1, so index 2 is ACCU1 and index 5 is ACCU4.
            locationType = MC7plus.Location.GS32;
            for (i = 0; i <= 5; ++i)
            {
                string name;
                if (i <= 1)
                {
                    name = string.Format("\"NativeIdent {0} AR{1}", (uint)i, (uint)i + 1);
                }
                else if (i > 1 && i < 6)
                {
                    name = string.Format("\"NativeIdent {0} ACCU{1}", (uint)i, (uint)i - 1);
                }
                else
                {
                    name = string.Format("\"NativeIdent {0}", (uint)i);
                }

                globalDoubleWord[i] = CreateNativeIdent(name,
                                  (uint)i, // number
                                  TypeClass.DWORD,
                                  OperandScope.Global,
                                  locationType,
                                  ParentSpecificStatement.None);
            }

            // The two Parameter pointers at the OD location get the DB and DI names at indices 0
            // and 1.
            locationType = MC7plus.Location.OD;
            for (i = 0; i <= 1; ++i)
            {
                string name;
                switch (i)
                {
                    case 0:
                        name = string.Format("\"NativeIdent {0} DB", (uint)i);
                        break;
                    case 1:
                        name = string.Format("\"NativeIdent {0} DI", (uint)i);
                        break;
                    default:
                        name = string.Format("\"NativeIdent {0} call pointer", (uint)i);
                        break;
                }

                parameterPointer[i] =
                    CreateNativeIdent(name,
                                      (uint)i, // number
                                      TypeClass.POINTER,
                                      OperandScope.Parameter,
                                      locationType,
                                      ParentSpecificStatement.None);
            }

            // The Direct pointers reuse the same DB and DI names and OD location as the parameter
            // pointers, differing only in scope.
            for (i = 0; i <= 1; ++i)
            {
                string name;
                switch (i)
                {
                    case 0:
                        name = string.Format("\"NativeIdent {0} DB", (uint)i);
                        break;
                    case 1:
                        name = string.Format("\"NativeIdent {0} DI", (uint)i);
                        break;
                    default:
                        name = string.Format("\"NativeDirect {0} block pointer", (uint)i);
                        break;
                }

                directPointer[i] =
                    CreateNativeIdent(name,
                                      (uint)i, // number
                                      TypeClass.POINTER,
                                      OperandScope.Direct,
                                      locationType,
                                      ParentSpecificStatement.None);
            }

            // System pointers 3 and 4 are tagged with the Timer and Counter parent statements; the
            // rest use None.
            for (i = 0; i <= 6; ++i)
            {
                string name;
                ParentSpecificStatement parentStatement = ParentSpecificStatement.None;

                switch (i)
                {
                    case 0:
                        name = string.Format("\"SystemPointer {0} Input", (uint)i);
                        break;
                    case 1:
                        name = string.Format("\"SystemPointer {0} Output", (uint)i);
                        break;
                    case 2:
                        name = string.Format("\"SystemPointer {0} Memory", (uint)i);
                        break;
                    case 3:
                        name = string.Format("\"SystemPointer {0} Timer", (uint)i);
                        parentStatement = ParentSpecificStatement.Timer;
                        break;
                    case 4:
                        name = string.Format("\"SystemPointer {0} Counter", (uint)i);
                        parentStatement = ParentSpecificStatement.Counter;
                        break;
                    case 5:
                        name = string.Format("\"SystemPointer {0} PInput", (uint)i);
                        break;
                    case 6:
                        name = string.Format("\"SystemPointer {0} POutput", (uint)i);
                        break;
                    default:
                        name = string.Format("\"SystemPointer {0} none", (uint)i);
                        break;
                }

                systemPointer[i] =
                    CreateNativeIdent(name,
                                      (uint)i, // number
                                      TypeClass.POINTER,
                                      OperandScope.System,
                                      locationType,
                                      parentStatement);
            }

            // Without a member root the local pointer list stays empty and the method still
            // succeeds.
            IMemberRoot memberRoot = this.GetMemberRoot();
            if (memberRoot != null)
            {
                // Example: a local stack reporting NativeLocalSlotPointerCount 3 adds pointers 0,
                // 1 and 2 to the Local OD list, each always reserved.
                if (memberRoot.HasOffsets && memberRoot.BlockMemoryLayout.LocalStack != null)
                {
                    int localPointerCount = memberRoot.BlockMemoryLayout.LocalStack.NativeLocalSlotPointerCount;
                    for (i = 0; i < localPointerCount; ++i)
                    {
                        string name = string.Format("\"NativeIdent {0}: NativeLocal Pointer", (uint)i);

                        INativeIdent identLocalPointer =
                            CreateNativeIdent(name, // name
                                              (uint)i, // number
                                              TypeClass.POINTER,
                                              OperandScope.Local,
                                              locationType,
                                              ParentSpecificStatement.None);

                        identLocalPointer.IsAlwaysReserved = true; // IsAlwaysReserved == true means that the native ident is reserved forever
                        localOD.Add(identLocalPointer);
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the ident's data in layers: ident data, then operand data with the type and its
        /// bit size, then storage data, then native data with location and number.
        /// </summary>
        private INativeIdent CreateNativeIdent(string name, uint number, TypeClass type, OperandScope scope, MC7plus.Location location, ParentSpecificStatement parentSpecificStatement)
        {
            IImType imType = ImTypeFactory.CreateImTypeFromOperandType(type);

            // Each native ident gets a fresh ref id from the factory's temp ident provider and
            // starts in the Deleted state.
            TempIdentData tempIdentData = IdentModelDataProvider.CreateTempIdentData(name, scope, MyIdentFactory.RefIdProvider_TempIdents.GetNewRefId(),
                                                                   false, IdentStates.Deleted);

            TempOperandData tempOperandData = IdentModelDataProvider.CreateTempOperandData(imType, null, (uint)imType.BitSize, tempIdentData);

            TempStorageData tempStorageData = IdentModelDataProvider.CreateTempStorageData(parentSpecificStatement, false, tempOperandData);

            TempNativeIdentData tempNativeIdentData = IdentModelDataProvider.CreateTempNativeIdentData(location, number, tempStorageData);

            NativeIdent nativeIdent = new NativeIdent(tempNativeIdentData);
            nativeIdent.SetIdentManager(this);

            // Forcing the hashtable path means every native ident built here is added to the
            // dictionary and marked reserved.
            return StoreIdent(nativeIdent, true);
        }

        /// <summary>
        /// Always marks the ident reserved; it is added to the dictionary when forced or when its
        /// ref id is not yet present.
        /// </summary>
        internal INativeIdent StoreIdent(INativeIdent nativeIdent, bool forceHashtable)
        {
            nativeIdent.Reserved = true;

            // If an entry with the same ref id already exists and adding is not forced, the passed
            // ident's temp reference count is raised instead, which requires it to be an Ident.
            if (forceHashtable || IdentDictionaryFacade.Get(nativeIdent.RefId) == null)
            {
                IdentDictionaryFacade.Add(nativeIdent);
            }
            else
            {
                ((Ident)nativeIdent).TempRefCount++; // needed in order to keep track of the reference counter
            }

            return nativeIdent;
        }

        /// <summary>
        /// True only when exactly one of the 32 bits is set: 0x4 gives true, while 0x6 and 0 give
        /// false.
        /// </summary>
        internal static bool NativeRegisterRegisterMaskIsValid(RegisterMask register)
        {
            uint convertRegister = (uint)register;

            int numberFlags = 0;
            // Counts set bits by shifting each of the 32 bit positions down to bit 0 and testing
            // it.
            for (int i = 0; i < 32; i++)
            {
                if (((convertRegister >> i) & 0x00000001) == 1)
                {
                    numberFlags++;
                }
            }

            return (numberFlags == 1) ? true : false;
        }

        /// <summary>
        /// Returns the first index whose slot is null or not reserved, or -1 for a null list; both
        /// branches search the same way and differ only in what they return when every slot is
        /// taken.
        /// </summary>
        internal static int GetFreeNumber(IList<INativeIdent> identList, bool isLocalPointer)
        {
            if (identList == null)
            {
                return -1;
            }

            if (isLocalPointer)
            {
                for (int i = 0; i < identList.Count; ++i)
                {
                    if (identList[i] == null || identList[i].Reserved == false)
                    {
                        return i;
                    }
                }

                // For local pointers a full list yields its Count, the index the next appended
                // pointer takes; example: three reserved pointers give 3.
                return identList.Count;
            }
            else
            {
                for (int i = 0; i < identList.Count; ++i)
                {
                    if (identList[i] == null || identList[i].Reserved == false)
                    {
                        return i;
                    }
                }

                // For other lists a full list yields Int32.MinValue, a value no slot index can
                // have.
                return Int32.MinValue;
            }
        }
    }
}
