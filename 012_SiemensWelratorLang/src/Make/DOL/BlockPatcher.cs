/*
 * Decides whether an already compiled block can be brought in line with a changed environment by
 * patching its binary and interface, and performs that patch instead of a full recompile. The
 * static PatchBlock entry first gets ident check results from the block's ident manager. It then
 * runs CanAdaptToEnvironment, whose checks only record work: block numbers and structure
 * timestamps to patch, and idents to tolerate. AdaptBlock then applies that work to the interface,
 * idents, callee list, OMSp data and timestamps. Both steps share the instance's dictionaries and
 * the lazily created callee list patcher, so on one instance the check must run before the adapt.
 * TryAdaptInterface splits the work into an interface step and a returned delegate, and a false
 * result means the caller has to recompile, with KHP blocks getting log messages explaining why.
 */
namespace Siemens.Welrator.Lang.Make.DOL
{
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Library;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.Lang.Compiler.Service;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.Extensions;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
    using Siemens.Welrator.Lang.PLInternal;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
    using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
    using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
    using Siemens.Welrator.PlcLanguages.Extensions;
    using Siemens.Welrator.PlcLanguages.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Siemens.Welrator.OPC;
    using Compiler = Siemens.Welrator.Lang;
    using IBlock = Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
    using IIdentManager = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;
    using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

    /// <summary>
    /// One instance holds the patch state of a single block for one make attempt; the static entry
    /// points create a fresh instance per call, so registrations never leak between blocks.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay(),nq}")]
    internal sealed class BlockPatcher : ITestInspectionBlockPatcher, ITestsForOopPatch, IMakeLogger, VELVOTROLibraryUtilities
    {
        private readonly IBlock m_Block;
        /// <summary>
        /// Can be null after construction (TryAdaptInterface passes null); the IdentManager
        /// property fills it from the block on first use.
        /// </summary>
        private IIdentManager m_IdentManager;
        private readonly IMakeContext m_MakeContext;
        private readonly IBLBlockInterfaceInternal m_BlockInterface;
        /// <summary>
        /// Computed once in the constructor; it also decides whether the version cache starts
        /// pre-set to true.
        /// </summary>
        private readonly bool m_IsKHP;
        /// <summary>
        /// True when the constructor's VerifyInterface call returned false; CheckBlockInterface,
        /// UpdateBlockInterface and AdaptInterfaceAccesses all do nothing while this is false.
        /// </summary>
        private readonly bool m_UpdateInterface;
        /// <summary>
        /// Set by AdaptIdents when the ident manager reported at least one operand update; feeds
        /// both the "adapted" log decision and ChangeTimestamps.
        /// </summary>
        private bool m_BlockAdapted;
        /// <summary>
        /// Set only by PatchOwnBlockName; makes ChangeTimestamps reset the interface update date
        /// even when the binary was not adapted.
        /// </summary>
        private bool m_OtherBlockChage;
        /// <summary>
        /// Set when an own or referenced block number was patched; together with DeepCheck it makes
        /// UpdateOMSpTypeInfo regenerate the OMSp data.
        /// </summary>
        private bool m_UpdateOMSpTypeInfo;
        /// <summary>
        /// RefIds of idents that a check method decided to tolerate despite a bad state;
        /// AdaptInterfaceAccesses skips them when it rescans the idents after adaptation.
        /// </summary>
        private readonly PEHashSet<int> m_IgnoreIdentsWithKnownState;
        /// <summary>
        /// Maps a referenced block to the number this block's environment holds for it; created on
        /// first registration, so null means no number patch is pending, and a second registration
        /// for the same block overwrites the first.
        /// </summary>
        private PEDictionary<IIECPLObject, int> m_PatchBlockNumbers;
        /// <summary>
        /// Maps a block to a number whose structure timestamp must be patched in the callee list;
        /// null means nothing to patch.
        /// </summary>
        private PEDictionary<IIECPLObject, int> m_PatchBlockStructure;
        /// <summary>
        /// Created on demand by SetCalleeListUpdateRequired; once it exists, AdaptBlock calls
        /// Update on it and treats the binary as adapted.
        /// </summary>
        private ICalleeListPatcher m_CalleeListPatcher;
        /// <summary>
        /// Three-state cache: preset to true for non-KHP blocks, otherwise computed on first use by
        /// IsSupportedKHPVersion; the test hook can overwrite it.
        /// </summary>
        private bool? m_IsSupportedVersion;
        private IBlockCompileSupport m_BlockCompileSupport;
        /// <summary>
        /// Replaceable through ITestsForOopPatch so tests can inject a mocked patcher.
        /// </summary>
        private IOopPatcher m_OopPatcher;
        private ISemanticTree m_SemanticTree;
        /// <summary>
        /// Collected while instruction parts are checked and applied only after the following
        /// PatchBlockNumbers call succeeded.
        /// </summary>
        private List<ImplementationDetailsChange> m_ChangedImplementationDetails;

        /// <summary>
        /// Passing null makes the overload query the ident manager itself and allows the
        /// nothing-changed shortcut.
        /// </summary>
        public static bool PatchBlock(IBlock block, IMakeContext makeContext)
        {
            IList<IdentCheckResult> defaultIdentsToCheck = null;
            return PatchBlock(block, makeContext, ref defaultIdentsToCheck);
        }

        /// <summary>
        /// When identsToCheck is null on entry, it is filled with the ident manager's results and
        /// handed back to the caller through the ref parameter; a non-null list skips the
        /// revalidation and the nothing-changed shortcut and is used as given.
        /// </summary>
        public static bool PatchBlock(
            IBlock block,
            IMakeContext makeContext,
            ref IList<IdentCheckResult> identsToCheck)
        {
            if (block == null)
                throw new ArgumentNullException("block");

            // The ident manager is handed to the constructor so the instance does not fetch it a
            // second time.
            var identManager = (IIdentManager)block.IdentManager;
            var blockPatcher = new BlockPatcher(block, identManager, makeContext);

            // Blocks without valid offsets, a Binary change state and a loadable binary are never
            // patched; they fall through to the KHP logging and return false.
            if (CheckBlockIsCompiled(block))
            {
                if (identsToCheck == null)
                {
                    // External types are revalidated before the ident check so that the check
                    // results reflect the current types.
                    blockPatcher.BlockInterface.RevalidateExternalTypes();

                    // DeepCheck is true in rebuild mode or when the block carries
                    // MakeLevel.MakeDeep, which asks the ident manager for a thorough check.
                    identsToCheck = identManager.CheckIdentsForMake(blockPatcher.DeepCheck);
                    // Nothing changed: no ident results, no interface update and neither make
                    // level flag set, so the block is accepted as is, with only OMSp regeneration
                    // in rebuild mode.
                    if (identsToCheck.Count == 0 &&
                        !blockPatcher.NeedUpdateInterface &&
                        !block.CoreObject.GetMakeLevel().HasAny(
                            MakeLevel.EnvironmentChanged | MakeLevel.InterfaceConsistent))
                    {
                        blockPatcher.RegenerateOMSpTypeInfoDuringRebuildAll();
                        return true;
                    }
                }

                // Short-circuit order matters: AdaptBlock relies on the number and structure
                // registrations that CanAdaptToEnvironment made on the same instance.
                if (blockPatcher.CanAdaptToEnvironment(identsToCheck) &&
                    blockPatcher.AdaptBlock(identsToCheck))
                    return true;
            }

            // The KHP messages are logged only for non-BRIVOBEX blocks. Other blocks just return false,
            // so they are recompiled.
            if (blockPatcher.IsKHP &&
                block.Language != ProgrammingLanguage.BRIVOBEX)
            {
                // For a KHP block from an older, unsupported version an extra message is logged
                // before the general compile-not-possible message.
                if (!blockPatcher.IsSupportedKHPVersion())
                    blockPatcher.LogMessage("BL_KHP_FROM_OLDER_VERSION_COMPILE");
                blockPatcher.LogMessage("BL_COMPILE_NOT_POSSIBLE_KHP2");
            }

            // False tells the caller that the block has to be recompiled.
            return false;
        }

        /// <summary>
        /// Returns null for blocks that are not compiled; otherwise runs the interface step now and
        /// returns the delegate for the ident step, which the caller invokes later.
        /// </summary>
        public static Func<bool> TryAdaptInterface(IBlock block, IMakeContext makeContext)
        {
            if (!CheckBlockIsCompiled(block))
                return null;

            // No ident manager is passed, so it is fetched lazily from the block when the second
            // step needs it.
            var blockPatcher = new BlockPatcher(block, null, makeContext);
            return blockPatcher.TryAdaptInterface();
        }

        /// <summary>
        /// All three conditions are required: valid offsets, a change state of Binary and an
        /// existing loadable binary.
        /// </summary>
        public static bool CheckBlockIsCompiled(IBlock block)
        {
            if (block.TimeStamps.OffsetsValid &&
                block.CurrentChangeState == ChangeState.Binary &&
                block.LoadableBinary != null)
                return true;

            return false;
        }

        /// <summary>
        /// Constructor of BlockPatcher
        /// </summary>
        /// <param name="block">the block to be compiled</param>
        /// <param name="identManager">an existing IdentManager for the block</param>
        /// <param name="makeContext">the MakeContext</param>
        internal BlockPatcher(IBlock block, IIdentManager identManager = null, IMakeContext makeContext = null)
        {
            // Every other member dereferences m_Block, so a null block is rejected here.
            if (block == null)
                throw new ArgumentNullException("block");

            m_Block = block;
            // Captured once; IsPlusPLC is its negation and the two split the patch path.
            IsClassicPLC = m_Block.PLC.IsClassicPLC;

            m_IdentManager = identManager;
            m_MakeContext = makeContext;
            m_BlockInterface = (IBLBlockInterfaceInternal)m_Block.BlockInterface;
            // VerifyInterface returning false means the interface differs from the environment and
            // has to be adapted.
            m_UpdateInterface = !m_BlockInterface.VerifyInterface(false, true, false);
            m_IsKHP = m_Block.IsKnowHowProtectionActive(false);

            // For non-KHP blocks the version check always passes, so IsSupportedKHPVersion never
            // queries the block for them.
            if (!m_IsKHP)
                m_IsSupportedVersion = true;

            m_IgnoreIdentsWithKnownState = new PEHashSet<int>();

            // The OopPatcher receives this instance, which also implements IMakeLogger and
            // VELVOTROLibraryUtilities.
            m_OopPatcher = new Siemens.Welrator.Lang.Make.Support.BlockPatcher.OopPatcher(this, IecplUtilitiesFacade.Instance, this);
        }

        #region private properties

        /// <summary>
        /// The block from which the patch comes from. Allows the execution in the context of the IECPL API.
        /// </summary>
        private IBlock IecplObject
        { get { return m_Block; } }

        /// <summary>
        /// Gets the VELVOTROInfo instance.
        /// Used to access the target server
        /// </summary>
        private VELVOTROInfo PLC
        {
            get { return m_Block.PLC; }
        }

        /// <summary>
        /// Determines whether the block belongs to a classic PLC
        /// </summary>
        private bool IsClassicPLC { get; }
        private bool IsPlusPLC
        {
            get { return !IsClassicPLC; }
        }

        /// <summary>
        /// Gets the IdentManager object
        /// </summary>
        private IIdentManager IdentManager
        {
            // Lazily taken from the block when the constructor got none, then reused.
            get { return m_IdentManager ?? (m_IdentManager = (IIdentManager)m_Block.IdentManager); }
        }

        /// <summary>
        /// Gets the interface of the block.
        /// </summary>
        private IBLBlockInterfaceInternal BlockInterface
        {
            get { return m_BlockInterface; }
        }

        /// <summary>
        /// Determines if the block has the know-how protection activated.
        /// </summary>
        public bool IsKHP
        {
            get { return m_IsKHP; }
        }

        /// <summary>
        /// Determines whether the interface of the block needs to be adapted.
        /// </summary>
        public bool NeedUpdateInterface
        {
            get { return m_UpdateInterface; }
        }

        /// <summary>
        /// Used to get or set the compile information to the IECPL object
        /// </summary>
        private IUpdateCompileInformation CompileInformation
        {
            // Fetched from the block's language service on every access, not cached.
            get { return m_Block.GetLanguageService<IUpdateCompileInformation>(); }
        }

        /// <summary>
        /// Access to interface of <see cref="VELVOTROLibraryServiceInternal"/>
        /// </summary>
        private VELVOTROLibraryServiceInternal LibraryService
        {
            get { return IecplObject.PLC.Services.Get<VELVOTROLibraryServiceInternal>(); }
        }

        private IBlockCompileSupport BlockCompileSupport
        {
            // Looked up once from the PLC services and cached.
            get { return m_BlockCompileSupport ?? (m_BlockCompileSupport = IecplObject.PLC.Services.Get<IBlockCompileSupport>()); }
        }

        /// <summary>
        /// Rebuild and Rebuild-selected mode
        /// </summary>
        private bool RebuildAll
        {
            // Without a make context there is no selection, so rebuild mode is assumed off.
            get { return m_MakeContext != null && m_MakeContext.Selection.Rebuild; }
        }

        /// <summary>
        /// A deep check of the block wants to be performed.
        /// </summary>
        private bool DeepCheck
        {
            // Rebuild mode or a MakeDeep make level on the core object both request the thorough
            // check.
            get { return RebuildAll || IecplObject.CoreObject.HasMakeLevel(MakeLevel.MakeDeep); }
        }

        private ISemanticTree SemanticTree
        {
            // Created on first use only; CheckIfNvtDefaultValueIsUsed is its only reader.
            get { return m_SemanticTree ?? (m_SemanticTree = GetOrCreateSemanticTree()); }
        }

        #endregion private properties

        #region TryAdaptInterface method and support methods

        /// <summary>
        /// Checks the interface first, which registers renumberings; the interface is updated only
        /// when no number change was registered or the KHP block may be patched. The delegate is
        /// returned in every case, and it then does the actual accept-or-reject decision.
        /// </summary>
        public Func<bool> TryAdaptInterface()
        {
            if (CheckBlockInterface())
            {
                if (m_PatchBlockNumbers == null || CanAdaptKhpBlock())
                    UpdateBlockInterface();
            }

            return SecondAdaptStep;
        }

        /// <summary>
        /// Runs the ident check and adaptation while the ident manager is registered in
        /// InterfaceDependency mode for the using scope; a non-deep check is used here.
        /// </summary>
        private bool SecondAdaptStep()
        {
            using (IdentManager.Register(IdentManagerRegisterMode.InterfaceDependency))
            {
                var identsToCheck = IdentManager.CheckIdentsForMake(false);
                if (CanAdaptToEnvironment(identsToCheck) && AdaptBlock(identsToCheck))
                {
                    // Data blocks are set back to the Binary change state after a successful
                    // adaptation.
                    if (IecplObject is IDataBlock)
                        IecplObject.CurrentChangeState = ChangeState.Binary;
                    return true;
                }
            }

            // Unlike the static PatchBlock, this logs for every block: BRIVOBEX blocks get their
            // own message, all others get the KHP messages.
            if (IecplObject.Language != ProgrammingLanguage.BRIVOBEX)
            {
                if (!IsSupportedKHPVersion())
                    LogMessage("BL_KHP_FROM_OLDER_VERSION_COMPILE");
                LogMessage("BL_COMPILE_NOT_POSSIBLE_KHP2");
            }
            else
            {
                LogMessage("ST_COMPILE_NOT_POSSIBLE_KHP");
            }

            return false;
        }

        #endregion TryAdaptInterface method and support methods

        #region CheckBlock methods

        /// <summary>
        /// Checks only and records what AdaptBlock must patch: the interface is checked first
        /// (registering renumberings), then the idents, then the renumber-blocking list, then the
        /// registered structure timestamps and numbers are patched into the callee list, and
        /// renamed blocks are checked last. Any failing step returns false.
        /// </summary>
        public bool CanAdaptToEnvironment(IList<IdentCheckResult> identsToCheck)
        {
            // Check environments for interface changes
            // -----------------------------------
            bool interfaceChanged = CheckBlockInterface();

            // With no ident results the ident and renumber checks are skipped, but the interface
            // result and the registered patches still decide.
            if (identsToCheck.Count > 0)
            {
                // Check other block dependent environment for changes
                // -----------------------------------
                if (!CheckIdents(identsToCheck))
                    return false;

                // Check if any name changes are blocking an immediate implicit renumber of the TRef block
                // -----------------------------------
                if (!CheckAndLogRenumberBlockingList(identsToCheck))
                    return false;
            }

            // Despite its name, the value is true when no interface update is needed or the
            // interface can be adapted; the ident checks above still ran and logged their messages
            // before this rejection.
            if (!interfaceChanged)
                return false;

            // Patch the block structure timestamp of the use-context callers
            // -----------------------------------
            if (!PatchBlockStructureTimestamp())
                return false;

            // Patch block number changes in caller environments
            // -----------------------------------
            if (!PatchBlockNumbers())
                return false;

            // Runs after the number patch, against the idents given, even when that list is empty.
            if (!CheckRenamedBlocksForImmediateLongTable(identsToCheck))
                return false;

            return true;
        }

        #endregion CheckBlock methods

        #region AdaptBlock methods

        /// <summary>
        /// Applies the work recorded by CanAdaptToEnvironment in order: interface update, ident
        /// adaptation (which patches block numbers again and copies instruction parts), then on
        /// Plus PLCs own name and number, callee list, OMSp data and timestamps. It returns true
        /// once the first two steps succeed.
        /// </summary>
        public bool AdaptBlock(IList<IdentCheckResult> identsToCheck)
        {
            // Fails only when the interface needed an update and AdaptToEnvironment refused it.
            if (!UpdateBlockInterface())
                return false;

            if (!AdaptIdents(identsToCheck))
                return false;

            // Read once because each property access asks the language service again.
            var compileInformation = CompileInformation;
            var binaryAdapted = false;

            // Only Plus PLCs patch their binaries here; classic PLCs just record whether the
            // number changed.
            if (IsPlusPLC)
            {
                // Adapt TRef names of the block and its expanded binaries
                // -----------------------------------
                if (compileInformation.BlockNameModified)
                {
                    // The block's name is written into its immediate long table; this only applies
                    // to Plus code blocks.
                    PatchOwnBlockName();
                }

                // Adapt TRef number changes of the block and references to it from
                // an environment that is independent from the block
                // -----------------------------------
                if (compileInformation.BlockNumberModified)
                {
                    // Library blocks (with PlcLibraryInfo) keep their number patch out; the binary
                    // counts as adapted only when the number really differed from the last
                    // compile.
                    if (IecplObject.PlcLibraryInfo == null && PatchOwnBlockNumber(compileInformation))
                        binaryAdapted = true;
                }

                // Adapt Callee Data
                // --------------------------
                if (m_CalleeListPatcher != null)
                {
                    // The callee list patcher exists only when a number or structure patch was
                    // registered earlier, so its presence alone marks the binary as adapted.
                    m_CalleeListPatcher.Update();
                    binaryAdapted = true;
                }

                // Adapt OMSpTypeInfo
                UpdateOMSpTypeInfo();
                // Must run after all binary patches so the binary or interface timestamp reflects
                // them.
                ChangeTimestamps(binaryAdapted);
                // The load memory size is cached again after the binary may have changed.
                OMSUtilities.CacheLoadMemorySize(IecplObject, true);
            }
            else
            {
                // old plcs: Do not call the patcher. Only set values related to the binary
                binaryAdapted = compileInformation.BlockNumberModified;
            }

            // Clearing these make levels means the static PatchBlock takes its nothing-changed
            // shortcut on the next check.
            IecplObject.CoreObject.SetMakeLevel(MakeLevel.EnvironmentChanged | MakeLevel.InterfaceConsistent, false);
            // Non-short-circuit OR over plain bools; any of the three flags makes the change
            // reportable.
            var changed = m_UpdateInterface | m_BlockAdapted | binaryAdapted;
            if (changed)
            {
                // KHP blocks get a different adaptation message id.
                var moduleList = m_IsKHP ? "BL_ADAPTED_KHP_BLOCK_TO_TARGET" : "BL_ADAPTED_BLOCK_TO_TARGET";
                m_MakeContext?.Log.LogSingleMessage(moduleList);
                // Clearing the expando entry marks the callee list as consistent again after the
                // adaptation.
                IecplObject.CoreObject.SetIECPLExpandoData("CalleeList_IsInconsistent", null);
            }

            // Reached even when nothing changed; true here means the block needs no recompile.
            return true;
        }

        #endregion AdaptBlock methods

        #region private methods

        #region SecondAdaptStep method support methods

        /// <summary>
        /// Only interface and global accesses on Plus PLCs are checked. The number this block was
        /// compiled with is taken from the RId2 of the storage type and compared to the referenced
        /// block's current number; a difference is registered unless the same number is already
        /// registered for that block.
        /// </summary>
        private void CheckIfBlockNumberOfBlockIsDifferent(IIdent ident)
        {
            if (!IsPlusPLC || (!(ident is IInterfaceAccess) && !(ident is IGlobalAccess)))
                return;

            var storage = ident as ISimaticStorage;
            // The chain yields null when the ident is not a storage, has no member or its type has
            // no external block logic, and the method then does nothing.
            var externalBlockLogic = (ident as ISimaticStorage)?.GetMember()?.TypeData.GetExternalBlockLogic();
            if (externalBlockLogic == null)
                return;

            // The block number field of the runtime id holds the number the referenced block had
            // when this block was compiled.
            var rId2 = new global::Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(storage.Type.Rid);
            var newNumber = (int)rId2.BlockNumber;

            // Avoids re-registering the same pair; a registration with a different number is
            // overwritten below.
            if (m_PatchBlockNumbers != null && m_PatchBlockNumbers.ContainsKey(externalBlockLogic) && m_PatchBlockNumbers[externalBlockLogic] == newNumber)
                return;

            // If the numbers match, the environment is unchanged and nothing is registered.
            if (newNumber != externalBlockLogic.Number)
                RegisterBlockNumberChange(externalBlockLogic, newNumber);
        }

        #endregion SecondAdaptStep method support methods

        #region AdaptBlock method support methods

        /// <summary>
        /// An adapted binary resets the loadable binary creation date to default(DateTime), sets
        /// Binary state and returns, so the interface date is left alone; otherwise the interface
        /// update date is reset when the interface, idents or own name changed.
        /// </summary>
        private void ChangeTimestamps(bool binaryAdapted)
        {
            var timestamps = IecplObject.TimeStamps;

            if (binaryAdapted)
            {
                timestamps.Set(Timestamps.LoadableBinaryCreationDate, default(DateTime));
                IecplObject.CurrentChangeState = ChangeState.Binary;
                return;
            }

            if (m_UpdateInterface | m_BlockAdapted | m_OtherBlockChage)
                timestamps.Set(Timestamps.InterfaceUpdateDate, default(DateTime));
        }

        /// <summary>
        /// Only Plus PLCs in rebuild mode regenerate the OMSp data, and because DeepCheck is then
        /// true, UpdateOMSpTypeInfo does the regeneration.
        /// </summary>
        private void RegenerateOMSpTypeInfoDuringRebuildAll()
        {
            if (IsClassicPLC || !RebuildAll)
                return;

            UpdateOMSpTypeInfo();
            IecplObject.CurrentChangeState = ChangeState.Binary;
        }

        /// <summary>
        /// Blocks that are not Plus code blocks are left unchanged, so m_OtherBlockChage stays
        /// false for them.
        /// </summary>
        private void PatchOwnBlockName()
        {
            var iecplObject = IecplObject as IPlusCodeBlock;
            if (iecplObject != null)
            {
                BlockCompileSupport.PatchBlockNameToImmediateLongTable(iecplObject);
                m_OtherBlockChage = true;
            }
        }

        /// <summary>
        /// Returns false when the number did not change since the last compile. Otherwise it
        /// patches the block's own entry in the callee list (creating the patcher), requests OMSp
        /// regeneration and, for data blocks, writes the new number into the loadable binary.
        /// </summary>
        private bool PatchOwnBlockNumber(ICompileInformation compileInfo)
        {
            var oldBlockNumber = compileInfo.BlockNumberAtLastCompileTime;
            if (oldBlockNumber == IecplObject.Number)
                return false;

            var patcher = SetCalleeListUpdateRequired();
            // Creating the patcher here also makes AdaptBlock call its Update later.
            patcher.PatchOwnEntry();

            m_UpdateOMSpTypeInfo = true;

            // For DBs ensure that the loadable block numbers are updated correctly
            var iecPlcObject = IecplObject as IDataBlock;
            if (iecPlcObject != null)
            {
                // A data block's loadable binary is expected to be a Plus data block binary; a
                // null binary is skipped.
                var loadableBinary = (IPlusLoadableDataBlockBinary)iecPlcObject.LoadableBinary;
                if (loadableBinary != null)
                    loadableBinary.PatchBlockNumber((ushort)IecplObject.Number);
            }

            return true;
        }

        /// <summary>
        /// Runs only when a number patch requested it or a deep check is active, and throws
        /// InvalidOperationException when the OMSp data cannot be generated or stored, so
        /// AdaptBlock can throw here.
        /// </summary>
        private void UpdateOMSpTypeInfo()
        {
            if (m_UpdateOMSpTypeInfo || DeepCheck)
            {
                var blockInterface = (IBLBlockInterfaceInternal)IecplObject.BlockInterface;

                // Update the binary to be synchronous with the interface
                var updatedOMSpData = blockInterface.GenerateAndValidateOMSpBinaries();

                // Only generate tables when it can succeeded
                if (updatedOMSpData == null)
                    throw new InvalidOperationException(this + ": cannot retrieve OMSp-data");

                var loadableBinary = (IPlusLoadableBinary)IecplObject.LoadableBinary;
                if (!loadableBinary.SetOmspStructData(updatedOMSpData))
                    throw new InvalidOperationException(this + ": cannot update OMSp-data");
            }
        }

        /// <summary>
        /// Called from CanAdaptToEnvironment and again from CopyInstructionPartsToProject, where
        /// instruction copies may have added numbers. If the block may not be KHP-patched and its
        /// own number changed, the own old number is registered and every registration is logged as
        /// a failure. For example, a block renumbered from 5 to 7 logs its name with 5 as the old
        /// and 7 as the new number. Otherwise each registered number is patched into the callee
        /// list.
        /// </summary>
        private bool PatchBlockNumbers()
        {
            var codeBlock = m_Block as ICodeBlock;
            // For data blocks the cast gives null, which is still passed to the OOP patcher.
            bool success = m_OopPatcher.PatchOopNumber(codeBlock, IecplObject.Number);

            if (!success)
                return success;

            bool canAdaptKhpBlock = CanAdaptKhpBlock();

            // The block itself changed its number
            if (!canAdaptKhpBlock && IsPlusPLC && CompileInformation.BlockNumberModified &&
                CompileInformation.BlockNumberAtLastCompileTime != IecplObject.Number)
            {
                // The block's own old number is registered so it shows up in the log loop below.
                RegisterBlockNumberChange(IecplObject, CompileInformation.BlockNumberAtLastCompileTime);
            }
            else if (m_PatchBlockNumbers == null)
            {
                return true;
            }

            // Not use callee list patching for KHP blocks
            if (!canAdaptKhpBlock)
            {
                // Each entry is logged with the registered number as old and the block's current
                // number as new; any registration blocks the patch here.
                foreach (var patchedBlockNumber in m_PatchBlockNumbers)
                    LogChangedBlockNumber(patchedBlockNumber.Key.Name, patchedBlockNumber.Value, patchedBlockNumber.Key.Number);
                return false;
            }

            // KHP patching allowed: each referenced block's entry is rewritten with its registered
            // number, stopping at the first entry the patcher rejects.
            var patcher = SetCalleeListUpdateRequired();
            foreach (var patchedBlockNumber in m_PatchBlockNumbers)
            {
                // The registered number is narrowed to ushort for the callee list entry.
                if (!patcher.PatchEntry(patchedBlockNumber.Key, (ushort)patchedBlockNumber.Value))
                    return false;
            }
            // After all entries are patched, the callee list as a whole must still be consistent.
            if (!patcher.CheckConsistency())
                return false;

            // Patch block number in debug info
            if (codeBlock != null && codeBlock.Language != ProgrammingLanguage.BRIVOBEX)
            {
                // Debug info of non-BRIVOBEX code blocks receives the same number map as the
                // callee list.
                BlockCompileSupport.AdaptDebugInfo(codeBlock, m_PatchBlockNumbers);
            }

            // Changed numbers make the OMSp data stale, so UpdateOMSpTypeInfo will regenerate it.
            m_UpdateOMSpTypeInfo = true;
            return true;
        }

        /// <summary>
        /// Returns true when nothing was registered; otherwise patches each registered structure
        /// timestamp into the callee list and stops at the first entry the patcher rejects.
        /// </summary>
        private bool PatchBlockStructureTimestamp()
        {
            if (m_PatchBlockStructure == null)
                return true;

            var patcher = SetCalleeListUpdateRequired();
            foreach (var patchedBlockStructure in m_PatchBlockStructure)
            {
                // The patcher takes the number first and the block second, the reverse of the
                // dictionary's key/value order.
                if (!patcher.PatchStructureTimestamp((ushort)patchedBlockStructure.Value, patchedBlockStructure.Key))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when there is no renumber-blocking list or when the block may not be
        /// KHP-patched, since PatchBlockNumbers rejects that case itself. Otherwise every check
        /// result with a state beyond RegenerateOpAndUnitState whose RefId is on the list is logged
        /// and fails the check; the loop continues so all of them are logged.
        /// </summary>
        private bool CheckAndLogRenumberBlockingList(IEnumerable<IdentCheckResult> identsToCheck)
        {
            var refIdsWithSymbolicChanges = CompileInformation.RenumberBlockingIdentsList;
            if (refIdsWithSymbolicChanges == null || refIdsWithSymbolicChanges.Count == 0)
                return true;

            if (!CanAdaptKhpBlock())
                return true;

            var success = true;
            foreach (var chkRes in identsToCheck)
            {
                // Only RegenerateOpAndUnitState flags are harmless; any other flag on a listed
                // ident blocks the implicit renumber.
                if (chkRes.IdentState.HasAny(~IdentStates.RegenerateOpAndUnitState) && // A change that is blocking renumbering is identified
                    refIdsWithSymbolicChanges.Contains(chkRes.RefId))
                {
                    // This exact combined state on an FB or FC whose block still has the number
                    // the ident knows is skipped without a log entry.
                    if (chkRes.IdentState == (IdentStates.PreviousBlockStructureChanged | IdentStates.MissingStatesSymbol))
                    {
                        // The cast yields null for idents that are not code block operands, which
                        // then fail the FB/FC test.
                        var ident = IdentManager.Get(chkRes.RefId) as ICodeBlockOperand;
                        // Workaround as a missing SFC or SFB in an inlined KHP code-block is tolerated by the compiler
                        if (ident is IFBBlock || ident is IFCBlock)
                            if (ident.GetBlockBL()?.Number == ident.Number) continue;
                    }

                    // Logs the referenced and actual number for the blocking ident; see
                    // LogChangedBlockNumber.
                    LogChangedBlockNumber(chkRes.RefId);
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Dispatches each check result to a checker chosen by the ident's type, in a fixed order,
        /// so an ident implementing several interfaces is handled by the first matching branch. On
        /// failure a non-KHP block stops at once; a KHP block gets the state evaluated and logged,
        /// where classic PLCs stop at the first logged failure and Plus PLCs continue so every
        /// problem is reported.
        /// </summary>
        private bool CheckIdents(IList<IdentCheckResult> identsToCheck)
        {
            var success = true;
            foreach (var chkRes in identsToCheck)
            {
                // Get the ident corresponding to the check result, to access
                // its type and details
                var ident = IdentManager.Get(chkRes.RefId);
                // Results for idents the manager no longer knows are skipped.
                if (ident == null)
                    continue;

                // The element help provider signature and XRef validation flags never block a
                // patch, so they are removed before any state comparison.
                var realstate =
                    chkRes.IdentState &
                        ~IdentStates.ValidateElementHelpProviderSignature &
                        ~IdentStates.ValidateXRefInformation;

                // A Checked ident passes when it has no internal modification, and on Plus PLCs
                // also when its internal state is not flagged as modified.
                if (realstate == IdentStates.Checked &&
                            ((chkRes.InternalState == IdentModified.None) ||
                             (!chkRes.InternalStateModified && IsPlusPLC)))
                    continue;

                bool passed;
                var interfaceAccessIdent = ident as IInterfaceAccess;
                if (interfaceAccessIdent != null)
                {
                    passed = CheckInterfaceAccessIdent(interfaceAccessIdent, realstate);
                }

                else if (ident is IGlobalAccess)
                {
                    passed = CheckGlobalAccessIdent((IGlobalAccess)ident, realstate, chkRes.InternalStateModified, identsToCheck);
                }

                else if (ident is ISimpleAccess)
                {
                    passed = CheckSimpleAccessIdent((ISimpleAccess)ident, realstate, identsToCheck, chkRes);
                }

                else if (ident is IFCBlock)
                {
                    // The internal state is passed only when it is flagged as modified; otherwise
                    // zero makes every HasFlag test in the checker fail.
                    passed = CheckFCBlockIdent((ITypeOperand)ident, realstate,
                        chkRes.InternalStateModified ? chkRes.InternalState : 0);
                }

                else if (ident is IFBBlock)
                {
                    passed = CheckCallFBBlockIdent((IFBBlock)ident, realstate,
                        chkRes.InternalStateModified ? chkRes.InternalState : 0);
                }

                else if (ident is IAufDBBlock)
                {
                    passed = CheckAufDbIdent((IAufDBBlock)ident, realstate);
                }

                else if (ident is IBlockInterfaceInfo)
                {
                    // Interface info idents never fail; the call only registers number changes of
                    // referenced DBs.
                    CheckInterfaceInfoIdent((IBlockInterfaceInfo)ident, realstate);
                    passed = true;
                }

                else if (ident is IDepDBBlock || ident is IDataTypeBlock)
                {
                    // A passing DB or UDT ident needs nothing more; a failing UDT marks the result
                    // as failed without logging, while a failing dependent DB goes on to
                    // EvaluateIdentState.
                    if (CheckDBBlockIdent((ITypeOperand)ident, realstate)) continue;

                    // Data type blocks have to be resolvable without KHP patch
                    if (ident is IDataTypeBlock)
                    {
                        success = false;
                        continue;
                    }
                    passed = false;
                }
                else if (ident is IInstruction)
                {
                    // Block Changed can only be handled when IECPL timestamps are valid
                    if (CheckInstructionIdent((IInstruction)ident, chkRes)) continue;
                    // A failing instruction rejects a non-KHP block at once; for KHP blocks
                    // CheckInstructionIdent already evaluated and logged the state, so
                    // EvaluateIdentState is not called again.
                    if (!IsKHP) return false;
                    success = false;
                    continue;
                }
                else if (ident is INamedValueTypeIdent)
                { // NamedValues and NamedValueTypes are available only in KHP blocks
                    // Only KHP blocks can pass a named value type change; any other block falls
                    // through to the failure handling.
                    passed = IsKHP && CheckNameValueType((INamedValueTypeIdent)ident, chkRes);
                }
                else if (ident is INamedValueIdent)
                {
                    // Named value idents follow the same KHP-only rule as their types.
                    passed = IsKHP && CheckNameValue((INamedValueIdent)ident, chkRes);
                }
                else
                {
                    // Name value and type changes result in IdentStates.Modified, which is only
                    // accepted for KHP blocks. Other blocks accept structural changes. But this are
                    // currently ignored for constants, that are addresses to data dependend caller environment.
                    passed = ident is IConstant && CheckConstant((IConstant)ident, realstate);
                }

                // Passing idents need no logging.
                if (passed)
                    continue;

                // Non-KHP blocks cannot be patched around a failing ident, so the first failure
                // rejects the block.
                if (!IsKHP) return false;

                // EvaluateIdentState returns false after logging a message for a blocking ident.
                if (!EvaluateIdentState(ident, chkRes))
                {
                    // Classic PLCs stop at the first blocking ident; Plus PLCs keep going to log
                    // all of them.
                    if (IsClassicPLC) return false;
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Checks if the NameValue needs to be patched in the callers
        /// </summary>
        /// <param name="ident">Ident containing the NameValue</param>
        /// <param name="chkResult">Check result of the ident</param>
        /// <returns>True if patch is needed</returns>
        private bool CheckNameValue(INamedValueIdent ident, IdentCheckResult chkResult)
        {
            if (chkResult.InternalStateModified)
                return false;  // NameValue changed. Patch is needed in CheckIdent function

            // Without an internal change the named value passes only when its own state is exactly
            // ValidateXRefInformation.
            return (ident.IdentState == IdentStates.ValidateXRefInformation);
        }

        /// <summary>
        /// Checks if the NameValueType needs to be patched in the callers
        /// </summary>
        /// <param name="ident">Ident containing the NameValueType</param>
        /// <param name="chkResult">Check result of the ident</param>
        /// <returns>True if patch is needed</returns>
        private bool CheckNameValueType(INamedValueTypeIdent ident, IdentCheckResult chkResult)
        {
            // NameValueType changed. Patch is needed in CheckIdent function
            var identStateStates = IdentStates.NamedValueTypesResolved;
            // Both the ident's own state and the check result may carry nothing but
            // NamedValueTypesResolved flags.
            if (ident.IdentState != IdentStates.Checked ||
                chkResult.IdentState.HasAny(~identStateStates))
                return false;

            // No internal change means nothing to patch in the callers.
            if (!chkResult.InternalStateModified)
                return true;

            // Only these internal modifiers can be tolerated; any other bit in the internal state
            // rejects the type.
            var allowedInternalModifiers =
                IdentModified.XRefInformation |
                IdentModified.NvtInstanceInUse | // Is set in Nut identss if a NameValue is in use
                IdentModified.NvtDefaultInUse;   // Is set in Nut identss if the default value is used
            var modifiers = chkResult.InternalState;

            // Any modifier bit outside the allowed set needs a recompile.
            if (modifiers.HasAny(~allowedInternalModifiers))
                return false;

            // Any NameValue changed, that is in use in env? Patch is needed in CheckIdent function
            // NVTs hand a flag in the crossref info indicating a read access where a NameValue
            // is used, as code relevant env
            if (ident.Locations.All(loc => loc.NetId == 0))
                return true;

            // Check if the changed NVT instance is used and needs patching?
            return CheckIfNvtDefaultValueIsUsed(ident);
        }

        /// <summary>
        /// Resolves the ident's name in the semantic tree to a variable declaration, requiring an
        /// exact fully qualified name match, and looks for a reference from a declaration named
        /// like this block. It returns true only when such a reference exists and is not a read
        /// access, and false when the name does not resolve, resolves elsewhere, or is not
        /// referenced by this block.
        /// </summary>
        public bool CheckIfNvtDefaultValueIsUsed(INamedValueTypeIdent ident)
        {
            // The symbol factory is loaded from the PLC's DLC locater, and its linker works on the
            // lazily created semantic tree.
            var symbolFactory = PLC.DlcLocater().LoadDlc<ISymbolFactory>("Lang.Symbols.SemanticModel.SymbolFactory");
            var linker = symbolFactory.CreateLinkerInstance(SemanticTree);
            // The name is split into namespace parts because the linker resolves part by part.
            var parts = NamespaceUtilities.SplitNamespaceToParts(ident.Name);

            var declarationKinds = new List<DeclarationKind>() { DeclarationKind.VariableDeclaration };
            var criteria = symbolFactory.CreateDeclarationKindMatchCondition(declarationKinds, true);
            // Only variable declarations are accepted as the link target.
            var resolution = linker.LinkSymbol(parts, criteria);

            var variableDeclaration = resolution.Declaration;
            if (variableDeclaration == null)
                return false;

            // The linker may resolve a partial or differently qualified name, so an exact match is
            // required.
            if (variableDeclaration.FullyQualifiedName != ident.Name)
                return false;

            // Only the first reference whose parent declaration carries this block's name is
            // considered.
            var symbol = variableDeclaration.ReferencedBy.FirstOrDefault(b => b.ParentDeclaration.FullyQualifiedName.Equals(m_Block.Name));
            if (symbol == null)
                return false;

            // A read access means the changed value is really used, so a patch is not possible.
            if (symbol.UsageKind.HasFlag(SymbolUsageKind.Read))
                return false;

            return true;
        }

        /// <summary>
        /// Registers a number change of the referenced block first, then passes when
        /// PreviousBlockStructureChanged is the only flag. Missing or re-encrypted accesses without
        /// access objects and not-accessed idents whose locations are all hidden are ignored; any
        /// other state passes only through the invalid index rule.
        /// </summary>
        private bool CheckInterfaceAccessIdent(IInterfaceAccess ident, IdentStates state)
        {
            // The number check runs before the state filter so even a passing ident registers its
            // renumbering.
            if (state.HasAny(IdentStates.PreviousBlockStructureChanged))
                CheckIfBlockNumberOfBlockIsDifferent(ident);

            // Only PreviousBlockStructureChanged, or no flag at all, is set, and that is handled
            // by the number registration above.
            if (!state.HasAny(~IdentStates.PreviousBlockStructureChanged))
                return true;

            if (state == IdentStates.DoesNotExist || state == IdentStates.EncryptionChanged)
            {
                // An ident without access objects has no data-dependent caller, so it is
                // remembered as ignored and passes.
                if (!HasAccessObjects(ident))
                {
                    m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                    return true; // ignore location
                }
            }

            if ((long)state == 0x0000000400000000) // NotAccessed
            {
                // All returns true for an empty location list, so a not-accessed ident without
                // locations is ignored too.
                if (ident.Locations.All(loc => loc.Hidden))
                {
                    m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                    return true; // ignore location
                }
            }

            // Every other state passes only when it is an invalid index caused by constants or
            // variables.
            return CheckForInvalidIndex(ident, state);
        }

        /// <summary>
        /// Like CheckInterfaceAccessIdent, but GenerateBlockNumber, MissingStatesSymbol and
        /// PreviousBlockStructureChanged are stripped before the state tests, and a classic PLC
        /// adds a rule for the dependent DB.
        /// </summary>
        private bool CheckGlobalAccessIdent(IGlobalAccess ident, IdentStates state, bool internalStateModified, IList<IdentCheckResult> identsToCheck)
        {
            if (state.HasAny(IdentStates.PreviousBlockStructureChanged))
                CheckIfBlockNumberOfBlockIsDifferent(ident);

            // The local copy of the state loses these three flags; the number registration above
            // has already handled them.
            state &= ~(IdentStates.GenerateBlockNumber | IdentStates.MissingStatesSymbol | IdentStates.PreviousBlockStructureChanged);
            // On Plus PLCs a remaining Checked state always passes. On classic PLCs it fails only
            // when the dependent DB is inconsistent and the ident's internal state is modified.
            if (state == IdentStates.Checked)
            {
                // C programs encapsulate the referenced data block in one variable.
                // If the dependent one is changed, the variable must be adapted. This means:
                // Now, the data block environment is not yet recognized as environment.
                // Adapt of address strings cannot be made correctly.
                return !IsClassicPLC || !CheckClassicDepDbIdentState(ident, identsToCheck) || !internalStateModified;
            }

            // Missing global accesses without access objects are ignored like interface accesses.
            if (state == IdentStates.DoesNotExist && !HasAccessObjects(ident))
            {
                m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                return true; // ignore location
            }

            // Same not-accessed rule as for interface accesses: ignored only when every location
            // is hidden.
            if ((long)state == 0x0000000400000000) // NotAccessed
            {
                if (ident.Locations.All(loc => loc.Hidden))
                {
                    m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                    return true; // ignore location
                }
            }

            // Any remaining state must be an invalid index caused by constants or variables to
            // pass.
            return CheckForInvalidIndex(ident, state);
        }

        /// <summary>
        /// Returns true when the ident depends on no DB, or when the dependent DB's check result
        /// carries flags other than MappingsModified; true means the DB counts as inconsistent for
        /// the caller.
        /// </summary>
        private static bool CheckClassicDepDbIdentState(IGlobalAccess ident, IList<IdentCheckResult> identsToCheck)
        {
            var depDbIdent = DependingOn<IDepDBBlock>(ident).FirstOrDefault();
            if (depDbIdent == null)
                return true;

            var depDbCheckResult = identsToCheck.FirstOrDefault(r => r.RefId == depDbIdent.RefId);
            var depDbInconsistent = depDbCheckResult.IdentState.HasAny(~IdentStates.MappingsModified);
            return depDbInconsistent;
        }

        /// <summary>
        /// Passes only states with InvalidIndex set, and only when everything the ident depends on
        /// is a constant, global access or interface access; a state without InvalidIndex always
        /// fails here.
        /// </summary>
        private static bool CheckForInvalidIndex(IIdent ident, IdentStates state)
        {
            if (state.Has(IdentStates.InvalidIndex))
            {
                var identsDependingOn = ((IIdentInternal)ident).GetIdents_ThisIdent_DependsOn(true);
                foreach (var identDependingOn in identsDependingOn)
                {
                    // A dependency of any other kind means the index became invalid for a reason a
                    // patch cannot handle.
                    if (!(identDependingOn is IConstant) &&
                        !(identDependingOn is IGlobalAccess) &&
                        !(identDependingOn is IInterfaceAccess))
                        return false; // invalid index must be caused from other source than constants or vars
                }

                return true; // ignore
            }

            return false;
        }

        /// <summary>
        /// An FC passes when it is a never-compiled migrated classic SFC, or when its state holds
        /// only RegenerateTable flags on a supported KHP version and no symbol information request
        /// changed in a breaking way. A GenerateBlockNumber flag registers the renumbering.
        /// </summary>
        private bool CheckFCBlockIdent(ITypeOperand ident, IdentStates state,
            IdentModified internalIdentModified)
        {
            // KHP workflow: Check if symbol information is requested
            if (IgnoreMissingSfcForMigratedClassicBlock(ident, state))
                return true;

            // KHP workflow : decide the upgrade
            if (state.HasAny(~IdentStates.RegenerateTable))
                return false;

            // Older KHP versions cannot be patched for FC changes.
            if (!IsSupportedKHPVersion())
                return false;

            // A changed path request is breaking only when it switches between zero and non-zero,
            // see IsSymbolInformationPathRequestedChangeKhpBreaking.
            if (internalIdentModified.HasFlag(IdentModified.SymbolInformationPathRequestedKhpModified) 
                && IsSymbolInformationPathRequestedChangeKhpBreaking((ICodeBlockOperand)ident))
                return false;

            // Same zero/non-zero rule for the plain symbol information request.
            if (internalIdentModified.HasFlag(IdentModified.SymbolInformationRequestedKhpModified)
                && IsSymbolInformationRequestedChangeKhpBreaking((ICodeBlockOperand)ident))
                return false;

            // KHP workflow: Fix block numbers
            var result = true;
            // The registration itself always succeeds for FCs; classic UDTs are skipped inside it.
            if (state.Has(IdentStates.GenerateBlockNumber))
            {
                result &= RegisterBlockNumberChange(ident);
            }

            // True unless a registration reported failure.
            return result;
        }

        /// <summary>
        /// Breaking when the operand or its block is missing, or when the stored and the new value
        /// differ in being zero. For example, stored 0 and new 3 is breaking, while stored 2 and
        /// new 5 is not, since both are non-zero.
        /// </summary>
        private static bool IsSymbolInformationPathRequestedChangeKhpBreaking(ICodeBlockOperand operandData)
        {
            if (operandData == null)
                return true;

            var newValue = operandData.SymbolInformationPathRequested;

            var blockLogic = operandData.GetBlockBL();
            if (blockLogic == null)
                return true;

            // The stored value defaults to 0 when the block carries no such expando entry.
            var oldValue = blockLogic.GetExpandoDataRaw("SymbolInformationPathRequested", 0);
            return !((oldValue == 0) == (newValue == 0));
        }

        /// <summary>
        /// Same zero/non-zero comparison as the path request, for the SymbolInformationRequested
        /// value.
        /// </summary>
        private static bool IsSymbolInformationRequestedChangeKhpBreaking(ICodeBlockOperand operandData)
        {
            if (operandData == null)
                return true;

            var newValue = operandData.SymbolInformationRequested;

            var blockLogic = operandData.GetBlockBL();
            if (blockLogic == null)
                return true;

            var oldValue = blockLogic.GetExpandoDataRaw("SymbolInformationRequested", 0);
            return !((oldValue == 0) == (newValue == 0));
        }

        /// <summary>
        /// If block, which is used in an environment source is never compiled (no symbol was assigned so far),
        /// the symbol must not have been assigned later. Workaround for the missing pathname attr in migrated
        /// blocks
        /// </summary>
        private bool IgnoreMissingSfcForMigratedClassicBlock(ITypeOperand ident, IdentStates state)
        {
            if ((state != IdentStates.DoesNotExist) ||
                (ident.BlockType != BlockClass.SFC) ||
                IsPlusPLC)
                return false;

            // The block counts as compiled when its core attributes hold a non-empty Password; a
            // compiled block gets no tolerance.
            var blockWasCompiled = IecplObject.CoreObject.GetCoreAttributes().Password.IsNotEmpty();
            if (blockWasCompiled) return false;

            // A never-compiled block's missing SFC is remembered as ignored so later rescans skip
            // it.
            m_IgnoreIdentsWithKnownState.Add(ident.RefId);
            return true;
        }

        /// <summary>
        /// Checks if the old CallFBBlockIdent could be adapted to be consistant with the enviroment.
        /// </summary>
        /// <param name="ident">Instance block declaration identifier</param>
        /// <param name="state">State of the ident</param>
        /// <param name="internalIdentModified">Internal modifications of the ident</param>
        private bool CheckCallFBBlockIdent(ITypeOperand ident, IdentStates state,
            IdentModified internalIdentModified)
        {
            if (ident is IAufDBBlock)
            {
                // A missing UDT-typed DB without a name is inlined and is ignored.
                if ((state == IdentStates.DoesNotExist) &&
                    (ident.BlockType == BlockClass.UDT) &&
                    string.IsNullOrEmpty(ident.Name))
                {
                    m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                    return true;
                }

                if ((long)state != 0x0000000000000400) // NumberChanged
                {
                    if (IsClassicPLC)
                    {
                        // In classic FUP blocks a DB that depends on no FB is ignored when
                        // missing, as the case comment below describes.
                        if (IecplObject.Language == ProgrammingLanguage.FUP &&
                            DependingOn<IFBBlock>(ident).FirstOrDefault() == null)
                        {
                            // case: block including DBs was copied and inserted via network chain.
                            // DB is now missing in target
                            m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                            return true;
                        }
                    }
                }
            }

            // Once the code-relevant flags are masked away, nothing else may remain.
            if ((state & ~IdentStates.CodeRelevantStates) != IdentStates.Checked)
                return false;

            // Older KHP versions cannot be patched for FB or instance DB changes.
            if (!IsSupportedKHPVersion())
                return false;

            if (internalIdentModified.HasFlag(IdentModified.SymbolInformationPathRequestedKhpModified)
                && IsSymbolInformationPathRequestedChangeKhpBreaking((ICodeBlockOperand)ident))
                return false;

            if (internalIdentModified.HasFlag(IdentModified.SymbolInformationRequestedKhpModified) 
                && IsSymbolInformationRequestedChangeKhpBreaking((ICodeBlockOperand)ident))
                return false;

            var result = true;
            // The number the environment holds for the block is registered for patching.
            if (state.Has(IdentStates.GenerateBlockNumber))
            {
                result &= RegisterBlockNumberChange(ident);
            }

            if (state.Has(IdentStates.IncorrectVariableContainingConstant))
            {
                // On Plus PLCs an FB whose variable contains a constant cannot be patched.
                if (ident is IFBBlock && IsPlusPLC)
                    return false;

                // Instance DBs in this state need a structure timestamp patch, which only Plus
                // code blocks can register.
                if (ident is IAufDBBlock)
                    result &= RegisterBlockStructureChange(ident);
            }

            return result;
        }

        /// <summary>
        /// Scans the block parameter types of an interface info ident whose state has
        /// PreviousBlockStructureChanged, and registers a number change for each DB type whose
        /// runtime id number differs from the block's current number.
        /// </summary>
        private void CheckInterfaceInfoIdent(IBlockInterfaceInfo ident, IdentStates state)
        {
            // The top byte of a runtime id selects the type class and the low 16 bits hold the
            // block number.
            const uint typeClassMask = 0xFF000000;
            const uint dataBlockTypeClass = 0x93000000;
            const uint blockNumberMask = 0x0000FFFF;

            // Without a previous structure change the recorded numbers still match.
            if (!state.Has(IdentStates.PreviousBlockStructureChanged))
                return;

            // Each parameter is checked on its own; parameters of other type classes are skipped.
            foreach (var paramInfo in ident.BlockParameterInfos)
            {
                var blockType = paramInfo.Type;
                var rid = blockType.Rid;

                // Only DBs!
                if ((rid & typeClassMask) != dataBlockTypeClass)
                    continue;

                // For example, a rid of 0x93000012 passes the type class test and yields 18; if
                // the DB now has number 20, 18 is registered for it.
                var refid = rid & blockNumberMask;
                var externalBlockLogic = paramInfo.GetMember()?.TypeData.GetExternalBlockLogic();
                if (externalBlockLogic != null && (int) refid != externalBlockLogic.Number)
                    RegisterBlockNumberChange(externalBlockLogic, (int) refid);
            }
        }

        private bool CheckAufDbIdent(IAufDBBlock ident, IdentStates state)
        {
            // This specific single state is accepted for a DB that only address idents use.
            if ((long)state == 0x0000000002000000 && ident.IsOnlyUsedByAddressIdents())
                return true; // ignore test if block is a base block for address idents

            // A missing, nameless UDT-typed DB is inlined and remembered as ignored.
            if (state == IdentStates.DoesNotExist && ident.BlockType == BlockClass.UDT &&
                   string.IsNullOrEmpty(ident.Name))
            {
                m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                return true; // ignore location, this is an inlined DB
            }

            if ((long)state != 0x0000000000000400) // NumberChanged
            {
                if (IsClassicPLC)
                {
                    // In classic FUP blocks a missing DB that depends on no FB is ignored, the
                    // network-copy case.
                    if (IecplObject.Language == ProgrammingLanguage.FUP &&
                        (DependingOn<IFBBlock>(ident).FirstOrDefault() == null))
                    {
                        m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                        return true; // case: block including DBs was copied and inserted via network chain. DB is now missing in target
                    }
                }
            }

            // Only code-relevant flags may be set for the patch to continue; unlike the FB path,
            // no KHP version check follows.
            if ((state & ~IdentStates.CodeRelevantStates) != IdentStates.Checked)
                return false;

            var result = true;
            if (state.Has(IdentStates.GenerateBlockNumber))
            {
                result &= RegisterBlockNumberChange(ident);
            }

            if (state.Has(IdentStates.IncorrectVariableContainingConstant))
            {
                // On Plus PLCs a visible change, read, write or address access to such a DB blocks
                // the patch.
                if (IsPlusPLC && ident.Locations.Any(
                    loc => (loc.AccessKind == CrossRefAccessKind.Change ||
                            loc.AccessKind == CrossRefAccessKind.Read ||
                            loc.AccessKind == CrossRefAccessKind.Write ||
                            loc.AccessKind == CrossRefAccessKind.Address) &&
                            !loc.Hidden))
                    return false;

                // Otherwise the DB's structure timestamp is registered, which fails unless this
                // block is a Plus code block.
                result &= RegisterBlockStructureChange(ident);
            }

            return result;
        }

        /// <summary>
        /// Passes missing templates without access objects and states holding only RegenerateTable
        /// flags. UDTs whose state is exactly PreviousBlockStructureChanged with
        /// GenerateBlockNumber pass without the version check and register nothing; other idents
        /// need a supported KHP version. registerChanges false turns the method into a pure probe,
        /// as used by CheckStructuredTagUdtChange.
        /// </summary>
        private bool CheckDBBlockIdent(ITypeOperand ident, IdentStates state, bool registerChanges = true)
        {
            // Missing DBs without access objects are treated as templates and remembered as
            // ignored.
            if (state == IdentStates.DoesNotExist && !HasAccessObjects(ident))
            {
                m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                return true; // ignore location, are templates
            }

            // Any flag outside RegenerateTable needs a recompile.
            if (state.HasAny(~IdentStates.RegenerateTable))
                return false;

            // This exact combination on a data type block is accepted even on older KHP versions.
            var allowedChanges = state == (IdentStates.PreviousBlockStructureChanged | IdentStates.GenerateBlockNumber) &&
                ident is IDataTypeBlock;
            if (!allowedChanges && !IsSupportedKHPVersion())
                return false;

            var result = true;
            // The accepted UDT case skips the number registration because its numbers are not
            // patched here.
            if (state.Has(IdentStates.GenerateBlockNumber) &&
                    registerChanges && !allowedChanges)
            {
                result &= RegisterBlockNumberChange(ident);
            }

            // Structure changes are registered even on the accepted UDT path when changes may be
            // registered.
            if (state.Has(IdentStates.IncorrectVariableContainingConstant) &&
                    registerChanges)
            {
                result &= RegisterBlockStructureChange(ident);
            }

            return result;
        }

        private bool CheckSimpleAccessIdent(ISimpleAccess ident, IdentStates state, IList<IdentCheckResult> identsToCheck, IdentCheckResult chkRes)
        {
            // A missing simple access is remembered as ignored.
            if ((long)state == 0x0000000000000800) // SimpleAccessDoesNotExist
            {
                m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                return true; // ignore location
            }

            // Older KHP versions cannot patch simple accesses at all, so both following tests are
            // skipped for them.
            if (IsSupportedKHPVersion())
            {
                // A Checked simple access with an internal change is a name change that can be
                // patched.
                if (IsSimpleAccessNameChange(ident, chkRes))
                    return true;

                // Even KHP-blocks, that support UDTs, can not track structure changes
                // of used structs in versions smaller v13 SP1
                if (CheckStructuredTagUdtChange(ident, state, identsToCheck))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Passes only for UDT-typed accesses in one specific state. It first matches the tag's
        /// data type by name and bit size, registering a number change if needed, and then looks
        /// for a check result of a data type block with that name and decides by probing it without
        /// registering changes.
        /// </summary>
        private bool CheckStructuredTagUdtChange(ISimpleAccess ident, IdentStates state, IList<IdentCheckResult> identsToCheck)
        {
            var type = ident.Type;
            if ((long)state != 0x0000000000002000 || type.TypeClass != TypeClass.UDT)
                return false;

            // Preferred way to evtalin changed UDT name. Works only if an ErrorIdent or
            // DummyIDent was found.
            var typeName = type.Name;
            var tagBl = ident.TagBL;
            var tagCoreObject = tagBl?.DataType?.CoreObject;
            if (tagCoreObject != null)
            {
                // The tag's data type object is read to compare its size and number with the
                // access.
                var track = tagCoreObject.GetIECPLObject();

                // Workaround for UDT adapt problems
                if (track.BlockInterface.BlockMemoryLayout.Datatype.GetSize().PaddedBitSize != ident.BitSize)
                    return false;

                // When the names match, the data type is the same, and only its number may have
                // moved.
                if (typeName == tagCoreObject.GetName())
                {
                    // The runtime id of the access type holds the number known at compile time.
                    var number = (ushort)new RId2(type.Rid).BlockNumber;
                    if (number != track.Number)
                        RegisterBlockNumberChange(track, number);

                    return true;
                }
            }

            // Alternative way: Get the ident manager ident of the structure variable
            // and check if its state tainted
            foreach (var identToCheck in identsToCheck)
            {
                // The access's own check result is skipped.
                if (identToCheck.RefId == ident.RefId)
                    continue;

                // Only a data type block ident with the same name as the access type is used.
                var udtDbIdent = IdentManager.Get(identToCheck.RefId) as IDataTypeBlock;
                if (udtDbIdent == null || udtDbIdent.Name != typeName)
                    continue;

                // The same two validation flags as in CheckIdents are stripped before probing.
                var realstate =
                    identToCheck.IdentState &
                        ~IdentStates.ValidateElementHelpProviderSignature &
                        ~IdentStates.ValidateXRefInformation;

                // The first matching data type block decides the result; no further idents are
                // examined.
                var chkRes = CheckDBBlockIdent(udtDbIdent, realstate, false);
                return chkRes;
            }

            return false;
        }

        /// <summary>
        /// A simple access in Checked state with a flagged internal change is treated as a renamed
        /// access.
        /// </summary>
        private static bool IsSimpleAccessNameChange(IIdent ident, IdentCheckResult chkRes)
        {
            return ident is ISimpleAccess &&
                chkRes.IdentState == IdentStates.Checked &&
                chkRes.InternalStateModified;
        }

        /// <summary>
        /// CheckInstructionIdent
        /// Remarks: This function will be entered for every usage in the context.
        /// </summary>
        private bool CheckInstructionIdent(IInstruction instructionIdent,
           IdentCheckResult chkResult)
        {
            // This specific state always passes.
            if ((long)chkResult.IdentState == 0x0000000002000000)
                return true;

            // An unflagged internal state is replaced by zero so the flag test below fails.
            var internalState = chkResult.InternalStateModified ? chkResult.InternalState : 0;

            // A changed symbol information request on an instruction is logged as a library
            // version conflict and fails.
            if (internalState.HasAnyFlag(IdentModified.SymbolInformationPathRequestedKhpModified |
                                         IdentModified.SymbolInformationRequestedKhpModified))
            {
                LogLibraryVersionConflictErrorMessage(instructionIdent);
                return false;
            }

            // Private instruction copies, and instructions missing extra info that have only
            // hidden references, are remembered as ignored.
            if (chkResult.IdentState.Has(IdentStates.InstructionFoundAsPrivateCopy) ||
                (chkResult.IdentState == IdentStates.ExtraInfoMissing &&
                 HasOnlyHiddenXRefs(instructionIdent)))
            {
                m_IgnoreIdentsWithKnownState.Add(instructionIdent.RefId);
                return true;
            }

            // A number change is remembered as ignored but still evaluated, so its state may yet
            // log a message.
            if (chkResult.IdentState.Has(IdentStates.GenerateBlockNumber))
            {
                m_IgnoreIdentsWithKnownState.Add(instructionIdent.RefId);
            }

            // True only when EvaluateIdentState finds nothing to log.
            return EvaluateIdentState(instructionIdent, chkResult);
        }

        /// <summary>
        /// Returns true for an ident without locations.
        /// </summary>
        private static bool HasOnlyHiddenXRefs(IIdent ident)
        {
            foreach (var location in ident.Locations)
            {
                if (!location.Hidden) return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if a constant patch is needed in callers.
        /// If TRef constants are used within net, they are not patched, as
        /// the address strings cannot be retrieved from the CalleeListEntry
        /// if the ONLINE_ACCESS_ONLY flag is set. So attrs are retrieved in a different,
        /// errorprone way. A text label cannot be discovered.
        /// </summary>
        private bool CheckConstant(IConstant ident, IdentStates state)
        {
            // A constant with only a MissingStatesSymbol flag passes on a supported KHP version.
            if (!state.HasAny(~IdentStates.MissingStatesSymbol) && IsSupportedKHPVersion())
                return true;

            // Missing year or date-and-time constants are ignored.
            if (state == IdentStates.DoesNotExist)
            {
                var constTypeClass = ident.Type.TypeClass;
                if (constTypeClass == TypeClass.S7Year ||
                    constTypeClass == TypeClass.S7DateAndTime)
                {
                    m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                    return true; // ignore missing constant as the ONLINE_ACCESS_ONLY flag is set
                }
            }

            // This specific state is remembered as ignored and passes.
            if ((long)state == 0x0000000000004000)
            {
                m_IgnoreIdentsWithKnownState.Add(ident.RefId);
                return true; // ignore missing constant as we needn't update it
            }

            // A date-and-time address constant in these states passes only when its storage is a
            // TRef DB.
            if ((long)state == 0x402 /* GenerateBlockNumber | DoesNotExist */ ||
                (long)state == 0x400 /* GenerateBlockNumber */)
            {
                if (ident is IAddress &&
                    ident.Type.TypeClass == TypeClass.S7DateAndTime &&
                    AnyConstantIsLinkedToTrefDbIdent((IAddress)ident))
                    return true; // ignore missing constant as we needn't update it
            }

            // Every other constant state rejects the patch.
            return false;
        }

        /// <summary>
        /// Looks up the ident's storage as an instance DB ident; false when it is not one, has no
        /// block, or the block is not TRef.
        /// </summary>
        private bool AnyConstantIsLinkedToTrefDbIdent(IAddress ident)
        {
            var dbIdent = IdentManager.Get(ident.SimaticStorageRefID) as IAufDBBlock;
            var dbBlock = dbIdent?.GetBlock();
            return dbBlock != null && dbBlock.IsTRef;
        }

        /// <summary>
        /// Returns the idents this ident depends on that have type T; callers take the first or
        /// check for none.
        /// </summary>
        private static IEnumerable<T> DependingOn<T>(IIdent ident)
        {
            return ((IIdentInternal)ident).GetIdents_ThisIdent_DependsOn(true).OfType<T>();
        }

        /// <summary>
        /// Creates a new semantic tree for the PLC's software target; the SemanticTree property
        /// caches the result.
        /// </summary>
        private ISemanticTree GetOrCreateSemanticTree()
        {
            var target = DomainEntityAccess.Instance.GetSplSwTarget(PLC.ControllerTarget) as ISwTarget;
            var semanticTreeFactory =
                PLC.DlcLocater().WorkingContext.DlcResolver.Get<ISemanticTreeFactory>();

            return semanticTreeFactory.CreateSemanticTree(target, true);
        }

        /// <summary>
        /// Registers a block number change for the environment of the block with the specified block number
        /// </summary>
        /// <param name="ident">Type operand of the block</param>
        private bool RegisterBlockNumberChange(ITypeOperand ident)
        {
            // Registers the number the environment holds (ident.Number) against the block that
            // owns it, skipping user data types on classic PLCs; it returns true in every case.
            var blockBL = ident.GetBlockBL();

            if (blockBL is IUserDataType && IsClassicPLC)
            {
                // when in classic: ITypeOperand is not a callee and numbers are changing normally, ignore it, patching not neccessary
                return true;
            }

            RegisterBlockNumberChange(blockBL, ident.Number);
            return true;
        }

        /// <summary>
        /// Creates the dictionary on first use; a later registration for the same block replaces
        /// the earlier number.
        /// </summary>
        private void RegisterBlockNumberChange(IIECPLObject block, int oldNumber)
        {
            if (m_PatchBlockNumbers == null)
                m_PatchBlockNumbers = new PEDictionary<IIECPLObject, int>();

            m_PatchBlockNumbers[block] = oldNumber;
        }

        /// <summary>
        /// Only Plus code blocks can carry a structure timestamp patch; any other block returns
        /// false, which fails the caller's result. The block's number as the ident knows it is
        /// stored, and a later registration replaces an earlier one.
        /// </summary>
        private bool RegisterBlockStructureChange(ITypeOperand ident)
        {
            // In classic: Block is not used further when only UDT is used for Data Block
            // In new: New Datatype is structure change and should be registered
            // Only supported in KHP version v13 SP1 and newer
            if (!(IecplObject is IPlusCodeBlock))
                return false;

            if (m_PatchBlockStructure == null)
                m_PatchBlockStructure = new PEDictionary<IIECPLObject, int>();

            var blockBL = ident.GetBlockBL();
            var number = ident.Number;

            m_PatchBlockStructure[blockBL] = number;
            return true;
        }

        /// <summary>
        /// Records a deferred update of an instruction's implementation details; nothing is
        /// recorded when the details already hold the number. AdaptChangedImplementationDetails
        /// applies the list.
        /// </summary>
        private void RegisterImplementationDetailsChange(IInstructionImplementation instructionImpl, IInstructionImplementationDetails implementationDetails, int number, string partName)
        {
            if (implementationDetails.BlockNumber == number)
                return;

            if (m_ChangedImplementationDetails == null)
                m_ChangedImplementationDetails = new List<ImplementationDetailsChange>();

            m_ChangedImplementationDetails.Add(new ImplementationDetailsChange(instructionImpl, implementationDetails, number, partName));
        }
        #endregion

        #region AdaptBlock method support methods

        /// <summary>
        /// Returns true when no interface update is needed; otherwise asks the interface whether it
        /// can adapt and registers each renumbering it reports. A null list means the interface
        /// cannot be adapted.
        /// </summary>
        private bool CheckBlockInterface()
        {
            if (!m_UpdateInterface)
                return true;

            // Necessary, that interface is correct when event PreImplInterface is handled
            m_BlockInterface.MakeMode = m_MakeContext?.Selection.MakeMode ?? MakeMode.Build;
            // Each returned pair holds a block object and the number to register for it.
            var identsToRenumber = m_BlockInterface.CanAdaptToEnvironment(IsSupportedKHPVersion(), this.LogMessage);

            if (identsToRenumber == null)
                return false;

            foreach (var identToRenumber in identsToRenumber)
            {
                RegisterBlockNumberChange(identToRenumber.Item1.GetIECPLObject(), identToRenumber.Item2);
            }

            return true;
        }

        /// <summary>
        /// Returns true when no interface update is needed; after a successful adaptation a classic
        /// KHP block is patched if needed and a BlockInterface change state is set back to Binary.
        /// </summary>
        private bool UpdateBlockInterface()
        {
            if (!m_UpdateInterface)
                return true;

            var result = m_BlockInterface.AdaptToEnvironment();
            if (result)
            {
                // The classic KHP patch runs only after the interface adapted successfully.
                BlockCompileSupport.PatchClassicKHPBlockIfNeeded(IecplObject);
                if (IecplObject.CurrentChangeState == ChangeState.BlockInterface)
                {
                    // patch timestamp of the binary
                    IecplObject.CurrentChangeState = ChangeState.Binary;
                }
            }

            return result;
        }

        /// <summary>
        /// Adapts the idents in the ident manager, copies missing instruction parts and re-runs the
        /// number patch, hands the updates keyed 0 to the block interface, and finally rescans the
        /// remaining interface accesses.
        /// </summary>
        private bool AdaptIdents(IList<IdentCheckResult> identsToCheck)
        {
            var operandUpdates = IdentManager.AdaptIdents(identsToCheck);

            // Any operand update counts as a block change for the log and timestamps.
            m_BlockAdapted = operandUpdates.Count > 0;

            if (!CopyInstructionPartsToProject(identsToCheck))
                return false;

            // Updates under key 0 are interface parameters, which BlockInterface.AdaptIdents
            // handles, as the comment below notes.
            List<OperandUpdateInfo> problemList;
            // Parameters are fixed up by BlockInterface.AdaptToEnvironment
            if (operandUpdates.TryGetValue(0, out problemList))
                BlockInterface.AdaptIdents(problemList);

            return AdaptInterfaceAccesses();
        }

        /// <summary>
        /// Processes instructions whose implementation or extra info changed. The &amp;= keeps
        /// checking all instructions after a failure, so every problem is logged, and the number
        /// patch and implementation detail updates run only when all succeeded.
        /// </summary>
        private bool CopyInstructionPartsToProject(IList<IdentCheckResult> identsToCheck)
        {
            const IdentStates patchFlags =
                IdentStates.ImplementationRedetermined | IdentStates.ImplementationChanged |
                IdentStates.ExtraInfoChanged;

            var success = true;
            foreach (var chkRes in identsToCheck)
            {
                if (!chkRes.IdentState.HasAny(patchFlags))
                    continue;

                var ident = IdentManager.Get(chkRes.RefId) as IInstruction;
                if (ident == null)
                    continue;

                success &= CheckInstructionIdentAndCopyMissingPart(ident);
            }

            // PatchBlockNumbers runs again because instruction copies may have registered new
            // numbers since CanAdaptToEnvironment.
            if (success)
                success = PatchBlockNumbers();

            // Implementation details are applied only after the number patch succeeded.
            if (success)
                AdaptChangedImplementationDetails();

            return success;
        }

        // Note: After AdaptIdents, only interface accesses with dependend structs
        // or those, that assume the UDT-version requirement, should be found
        // Also, if a block is compiled in knowhow mode, its parameters should be scanned
        // for changed kh-blocks.
        private bool AdaptInterfaceAccesses()
        {
            // Without an interface update nothing was adapted that could leave interface accesses
            // unresolved.
            if (!m_UpdateInterface)
                return true;

            // A fresh, non-deep check shows what is still open after the first adaptation.
            var identsToCheck = IdentManager.CheckIdentsForMake(false);
            if (identsToCheck.Count == 0)
                return true;

            foreach (var identToCheck in identsToCheck)
            {
                // Idents a check method already decided to tolerate are skipped.
                if (m_IgnoreIdentsWithKnownState.Contains(identToCheck.RefId))
                    continue;

                var ident = IdentManager.Get(identToCheck.RefId);
                if (ident == null)
                    continue;

                var realstate =
                    identToCheck.IdentState &
                        ~IdentStates.ValidateElementHelpProviderSignature &
                        ~IdentStates.ValidateXRefInformation;

                if (ident is IInterfaceAccess)
                {
                    // Interface accesses may only have PreviousBlockStructureChanged left;
                    // anything else needs a recompile.
                    if (realstate.HasAny(~IdentStates.PreviousBlockStructureChanged)) return false;
                }
                else if (ident is IFBBlock || ident is IFCBlock)
                {
                    // The environment might depend on itself
                    if (((ICodeBlockOperand)ident).GetBlockBL() == m_Block) continue;
                    // An FB or FC that is not this block itself is a new environment this method
                    // cannot patch.
                    return false; // A new environment has to be patched
                }
                else if (!(ident is IBlockInterfaceInfo))
                {
                    // Anything but an interface info ident left open rejects the patch.
                    return false;
                }
            }

            // Only after every remaining ident was accepted does the manager adapt them.
            IdentManager.AdaptIdents(identsToCheck);
            return true;
        }

        /// <summary>
        /// Check results with MissingStatesSymbol, or simple access name changes, whose RefId is on
        /// the compile information's rename-blocking list are logged and fail; all of them are
        /// logged before returning.
        /// </summary>
        private bool CheckRenamedBlocksForImmediateLongTable(IEnumerable<IdentCheckResult> identsToCheck)
        {
            var immediateRenamedBlocks = new PEDictionary<int, uint>();

            // The rename-blocking list is keyed by ident RefId.
            immediateRenamedBlocks.AddRange(CompileInformation.RenameBlockingIdentsList);

            if (immediateRenamedBlocks.Count == 0)
                return true;

            var success = true;
            foreach (var chkRes in identsToCheck)
            {
                // Results without MissingStatesSymbol are considered only when they are a simple
                // access name change.
                if (!chkRes.IdentState.Has(IdentStates.MissingStatesSymbol))
                {
                    var ident = IdentManager.Get(chkRes.RefId);
                    if (ident == null || !IsSimpleAccessNameChange(ident, chkRes))
                        continue;
                }

                if (immediateRenamedBlocks.ContainsKey(chkRes.RefId))
                {
                    LogChangedName(chkRes.RefId);
                    success = false;
                }
            }

            return success;
        }

        #endregion AdaptBlock method support methods

        /// <summary>
        /// Creating the callee list patcher is what marks the callee list for update: AdaptBlock
        /// calls Update on any patcher that exists.
        /// </summary>
        private ICalleeListPatcher SetCalleeListUpdateRequired()
        {
            return m_CalleeListPatcher ?? (m_CalleeListPatcher = BlockCompileSupport.CreateCalleeListPatcher(IecplObject));
        }

        #region logging stuff

        /// <summary>
        /// Picks the displayed ident name and the name of the block that owns it by ident kind; a
        /// global access reports its DB's display name instead.
        /// </summary>
        private void LogChangedName(int identRefId)
        {
            var ident = IdentManager.Get(identRefId);
            var blockName = ident.Display().RemoveQuotes();
            string blocksWithNamesChanged = null;

            var typeOperand = ident as ITypeOperand;
            if (typeOperand != null)
            {
                blocksWithNamesChanged = typeOperand.GetBlockBL().Name;
            }
            else if (ident is IGlobalAccess)
            {
                var dbRefID = ((IGlobalAccess)ident).DBRefID;
                var db = (ITypeOperand)IdentManager.Get(dbRefID);
                blockName = ((IIdent)db).Display().RemoveQuotes();
                blocksWithNamesChanged = db.GetBlockBL().Name;
            }
            else if (ident is ISimpleAccess)
            {
                blocksWithNamesChanged = ((ISimpleAccess)ident).TagBL?.Name;
            }
            else if (ident is IConstant)
            {
                blocksWithNamesChanged = ((IConstant)ident).TagRef.GetName();
            }

            LogMessage("BL_KHP_NAMECHANGED_COMPILE", blockName, blocksWithNamesChanged);
        }

        /// <summary>
        /// Reports the number the environment holds and the number the block has now; a global
        /// access is replaced by its DB ident first, and either number stays 0 when it cannot be
        /// found.
        /// </summary>
        private void LogChangedBlockNumber(int identRefId)
        {
            var ident = IdentManager.Get(identRefId);
            var globalAccessIdent = ident as IGlobalAccess;
            if (globalAccessIdent != null)
                ident = IdentManager.Get(globalAccessIdent.DBRefID);

            var block = ident as ITypeOperand;
            int referencedBlockNumber = 0, numberFromBlock = 0;
            string blockName;
            if (block != null)
            {
                referencedBlockNumber = block.Number;
                var blockBL = block.GetBlockBL();
                if (blockBL == null)
                {
                    blockName = ident.Display().RemoveQuotes();
                }
                else
                {
                    blockName = blockBL.Name;
                    numberFromBlock = blockBL.Number;
                }
            }
            else
            {
                blockName = ident.Display().RemoveQuotes();
            }

            LogChangedBlockNumber(blockName, referencedBlockNumber, numberFromBlock); // Reference to another block has changed
        }

        /// <summary>
        /// Both numbers are passed to the message as old and new.
        /// </summary>
        private void LogChangedBlockNumber(string blockName, int oldBlockNumber, int newBlockNumber)
        {
            LogMessage("BL_KHP_NUMCHANGED_COMPILE", blockName, oldBlockNumber, newBlockNumber);
        }

        /// <summary>
        /// Logs a library version conflict of the ident, taking into account whether the conflict is in an FB or FC.
        /// </summary>
        /// <param name="ident">Ident with the version conflict</param>
        private void LogLibraryVersionConflictErrorMessage(IIdent ident)
        {
            string name;
            string reqVersion;
            object[] msgParams = null;

            // The out values are used only when the ident belongs to an FB.
            bool isChildOfFB = VersionConflictInfo(ident, out name, out reqVersion);
            var cellFrame = BlockLogicError.INVALID_TARGET_VERSION;
            if (isChildOfFB)
            {
                msgParams = new object[] { name, reqVersion };
                cellFrame = BlockLogicError.INVALID_TARGET_VERSION_FB;
            }

            var moduleName = BlockLogicErrorConverter.GetString(cellFrame);
            var navigator = GetLocationNavigator(ident);
            // Without FB parameters the message receives an empty string and the ident's display
            // text.
            LogMessage(navigator, moduleName, msgParams ?? new object[] { string.Empty, ident.Display() });
        }

        #endregion logging stuff

        /// <summary>
        /// Checks if a KHP block can be patched
        /// </summary>
        /// <returns>True if KHP patching is activated, the block number and name attributes are not modified
        /// and the KHP version is supported</returns>
        private bool CanAdaptKhpBlock()
        {
            // Both the supported version and the block's own permission are required.
            var result = IsSupportedKHPVersion() && IecplObject.AllowKhpBlockPatching();
            return result;
        }

        /// <summary>
        /// Is the KHP-Version supported?
        /// </summary>
        /// <returns>Returns true if KHP version is v13 SP1 or newer; otherwise false</returns>
        private bool IsSupportedKHPVersion()
        {
            // Computed once from the block; non-KHP blocks were preset in the constructor.
            if (!m_IsSupportedVersion.HasValue)
                m_IsSupportedVersion = !IecplObject.IsSmallerV13SP1KHPBlock();
            return m_IsSupportedVersion.Value;
        }

        /// <summary>
        /// Returns false after logging a blocking message and true when the ident can be tolerated.
        /// On an unsupported KHP version a number or name change of a block ident is logged at
        /// once. Otherwise a library version conflict or CheckForCodeRelevance supplies the
        /// message, which a unit state error can then replace.
        /// </summary>
        private bool EvaluateIdentState(IIdent ident, IdentCheckResult identResult)
        {
            object[] msgParams = null;
            string moduleName;

            var state = identResult.IdentState;

            // Only when the variable-containing-constant flag is absent do block number and name
            // changes get their dedicated message.
            if (!IsSupportedKHPVersion() && !state.Has(IdentStates.IncorrectVariableContainingConstant))
            {
                if (ident is IDBBlockInternal || ident is ICodeBlockOperand)
                {
                    if (state.Has(IdentStates.GenerateBlockNumber))
                    {
                        LogChangedBlockNumber(ident.RefId);
                        return false;
                    }

                    if (state.Has(IdentStates.MissingStatesSymbol))
                    {
                        LogChangedName(ident.RefId);
                        return false;
                    }
                }
            }

            // Library version conflicts pick their FB-specific message when the conflict info
            // reports an FB.
            if (state.HasAny(IdentStates.CalleeLibraryVersionChanged))
            {
                string name;
                string reqVersion;

                // The info-based state asks the ident itself, the other state asks its library
                // parent.
                var infoBasedCase = state.Has(IdentStates.CalleeLibraryVersionChangedInfoBased);
                var identBeingChecked = infoBasedCase ?
                    VersionConflictInfo(ident, out name, out reqVersion) :
                    ParentVersionConflictInfo(ident, out name, out reqVersion);

                var cellFrame = BlockLogicError.INVALID_TARGET_VERSION;
                if (identBeingChecked)
                {
                    msgParams = new object[] { name, reqVersion };
                    cellFrame = BlockLogicError.INVALID_TARGET_VERSION_FB;
                }

                moduleName = BlockLogicErrorConverter.GetString(cellFrame);
            }
            else
            {
                // The sentinel "UnspecifiedError" means blocking without a message, so false is
                // returned without logging.
                moduleName = CheckForCodeRelevance(identResult, ident, out msgParams, IsClassicPLC);
                if (moduleName == "UnspecifiedError")
                { 
                    // no error message in CheckForCodeRelevance() e.g. state eq TrefTypeBlockModified
                    return false;
                }
            }

            // Until now: only errors logged, here only additional infos for code-irrelevant changes,
            // e.g. structures
            if (state.UnitStates() != IdentStates.Checked)
            {
                // Unit state errors override the message, but only when they resolve to a
                // specified error.
                var error = BlockCompileSupport.GetErrorInfoFromUnitIdentState(0, ident, state);
                if (error.BlockLogicError != BlockLogicError.Unspecified)
                {
                    moduleName = error.HelpId;
                    msgParams = error.Params;
                }
            }

            // A null or empty message id means the ident is acceptable.
            if (moduleName.IsNotEmpty())
            {
                var navigator = GetLocationNavigator(ident);
                LogMessage(navigator, moduleName, msgParams ?? new object[] { string.Empty, ident.Display() });
                return false; // this location is blocking to comile without KHP
            }

            // Nothing blocking was found for this ident.
            return true;
        }

        /// <summary>
        /// Returns null when the ident is acceptable, a message id when it blocks, or the sentinel
        /// "UnspecifiedError" when it blocks without a message. Implicit cases are tested first,
        /// then breaking changes, library version changes, editing-forbidden changes, and finally
        /// code-irrelevant changes.
        /// </summary>
        private string CheckForCodeRelevance(IdentCheckResult identResult, IIdent ident,
            out object[] parameters, bool isClassicPLC)
        {
            if (ident == null)
                throw new ArgumentNullException("ident");

            // The out parameter starts as null so callers fall back to their default message
            // parameters.
            parameters = null;
            var state = identResult.IdentState;

            // --------------------------------------
            // HANDLE CASES, THAT ARE IMPLICIT CHANGED
            // --------------------------------------

            if ((long)state == 0x0000000000400000)
            {
                // This specific state is acceptable only while the internal state is not flagged
                // as modified.
                if (!identResult.InternalStateModified)
                    return null;
            }

            if (state == IdentStates.EncryptionChanged)
                return null; // has no meaning: caller environment already checked when block analyzed itself

            // Missing accesses without access objects and nameless UDT-typed idents have no
            // data-dependent caller.
            if (state == IdentStates.DoesNotExist)
            {
                if ((ident is IGlobalAccess && !HasAccessObjects(ident)) ||
                    (ident is IInterfaceAccess && !HasAccessObjects(ident)) ||
                    (ident is ITypeOperand && ((ITypeOperand)ident).BlockType == BlockClass.UDT && string.IsNullOrEmpty(ident.Name)))
                    return null; // ignore no data dependend caller
            }

            if ((long)state == 0x0000000000000200)
            {
                if (ident is IInterfaceAccess && ((ISimaticStorage)(IInterfaceAccess)ident).Section == Section.Static)
                    return null; // the notaccessed attrs might have changed; Env must be fixed after attributes elaboration
            }

            if (state.Has(IdentStates.GenerateBlockNumber))
            {
                // Instruction number changes are left to CheckInstructionIdent.
                if (ident is IInstruction)
                    // If an instruction copy was made and a instruction with the same identifier was
                    // impported to the plc program -> number changed and block, this the symbol 
                    // is a module list. For environment adaption, this change should not yield an 
                    // environment block number in ManageInstructionIdent, but be handled through
                    // CheckInstructionIdent (Missing symbol)
                    return null;
            }

            if (ident is IFCBlock || ident is IFBBlock)
            {
                var typeOperand = (ITypeOperand)ident;
                var identState = IdentStates.MissingConstant | IdentStates.DoesNotExist;
                // An FB or FC with number -1 in exactly this combined state is acceptable.
                if (identResult.IdentState == identState && typeOperand.Number == -1)
                    return null;
            }

            // -- Ignored code relevancy states

            if (ident is IDepDBBlock && isClassicPLC)
                return null;

            // Breaking code relevance changes pick a message by ident kind, with a generic
            // referenced-block message as the last resort.
            if (state.HasAny(IdentStates.CodeRelevanceChangeKHPBreaking))
            {
                if (ident is IInstruction)
                    return "BL_MISSING_CALLEE";

                if (ident is ISimpleAccess)
                    return BlockLogicErrorConverter.GetString(BlockLogicError.KHP_SIMPLE_ACCESS_WRONG_SOURCE_CHANGE);

                if (ident is ITypeOperand)
                {
                    if (ident is IAufDBBlock)
                        return BlockLogicErrorConverter.GetString(BlockLogicError.KHP_INCORRECT_VARIABLE_CONTAING_CONSTANT);
                    return BlockLogicErrorConverter.GetString(BlockLogicError.KHP_DB_ACCESS_WRONG_SOURCE_CHANGE);
                }

                return BlockLogicErrorConverter.GetString(BlockLogicError.KHP_REFERENCED_BLOCK_CHANGED);
            }

            // Library version changes on non-instructions report the ident's name in a structural
            // change message.
            if (state.HasAny(IdentStates.CalleeLibraryVersionChanged))
            {
                if (ident is IInstruction)
                    return BlockLogicErrorConverter.GetString(BlockLogicError.INVALID_TARGET_VERSION);

                parameters = new object[] { ident.Display().RemoveQuotes() };

                return "BL_KHP_STRUCTURAL_CHANGE_COMPILE";
            }

            // prevent booleanconstants to be changed in Knowhowprotected binaries
            // Fingerprint code patcher will create new headers. So allow those changes even if they would
            // change the state. Does not work for ExpressionFCBlocks. But we have to compile headers here.
            if ((state & IdentStates.EditingForbiddenChanges) != IdentStates.Checked &&
                !CheckFingerPrintMatchesForIdentOfKHPInstance(ident, state))
            {
                // A global access reports the name of its block, falling back to the ident's
                // display text.
                var globalAccess = ident as IGlobalAccess;
                if (globalAccess != null)
                {
                    var blockBL = globalAccess.GetBlockBL();
                    parameters = new object[] { blockBL?.Name ?? ident.Display().RemoveQuotes() };
                }
                else
                {
                    parameters = new object[] { ident.Display().RemoveQuotes() };
                }

                return "BL_KHP_STRUCTURAL_CHANGE_COMPILE";
            }

            // code-irrelevant changes
            if (state.Has(IdentStates.CodeRelevanceChangeKHPModified))
            {
                // A changed constant value is reported with its display text and new value.
                var constant = ident as IConstant; // constant value has changed
                if (constant != null)
                {
                    // modification of constant caused code-relevant change
                    parameters = new object[] {ident.Display(), constant.ConstantValue.ValueString};
                    return "BL_KHP_CONST_VALUE_CHANGED";
                }
            }
            else
            {
                // e.g. block name or structure modified
                if (identResult.InternalStateModified && isClassicPLC)
                {
                    // On classic PLCs an internal change of a global access is a structural
                    // change; any other ident gets the sentinel.
                    var globalAccess = ident as IGlobalAccess;
                    if (globalAccess != null)
                    {
                        var blockBL = globalAccess.GetBlockBL();
                        parameters = new object[] { blockBL?.Name ?? ident.Display().RemoveQuotes() };
                        return "BL_KHP_STRUCTURAL_CHANGE_COMPILE";
                    }

                    return "UnspecifiedError";
                }

                // Changed symbol information requests are reported as a runtime information
                // change.
                if (identResult.InternalStateModified &&
                    identResult.InternalState.HasAnyFlag(IdentModified.SymbolInformationPathRequestedKhpModified |
                                                         IdentModified.SymbolInformationRequestedKhpModified))
                {
                    return "BL_COMPILE_KHP_BLOCK_CHANGED_RUNTIME_INFORMATION";
                }

                if (identResult.InternalStateModified &&
                    identResult.InternalState.HasAnyFlag(IdentModified.NvtInstanceInUse))
                {
                    // A named value whose instance is in use reports its new value; other idents
                    // get the sentinel.
                    var namedValue = ident as INamedValueIdent;
                    if (namedValue != null) // NameValueType instance value modified
                    {
                        var value = namedValue.ConstantValue.ValueString;
                        parameters = new object[] { namedValue.Display(), value };
                        return "BL_KHP_CONST_VALUE_CHANGED";
                    }

                    return "UnspecifiedError";
                }
            }

            // No rule matched, so the ident is acceptable.
            return null; // check succeeded for this ident
        }

        /// <summary>
        /// Only FBs or FCs whose state has IncorrectVariableContainingConstant or Referenced are
        /// compared. Their block's fingerprint is compared with the main visible part of the
        /// library version it was copied from, or the previous version when that one is in work.
        /// Returns false when any link in that chain is missing.
        /// </summary>
        private bool CheckFingerPrintMatchesForIdentOfKHPInstance(IIdent ident, IdentStates state)
        {
            var hasFingerPrintMatch = false;
            if ((ident is IFBBlock || ident is IFCBlock) &&
                (state.Has(IdentStates.IncorrectVariableContainingConstant) || state.Has(IdentStates.Referenced)))
            {
                var blockBL = ((ITypeOperand)ident).GetBlockBL();
                if (blockBL != null)
                {
                    var core = blockBL.CoreObject;
                    var byCopyInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(core);

                    if (byCopyInstanceObject != null)
                    {
                        IVersionObject versionObject;
                        if (byCopyInstanceObject.TryGetVersion(out versionObject))
                        {
                            // If version object is in work, check last previous version instead
                            if (versionObject.IsInWork() && versionObject.HasPrevious())
                                versionObject = versionObject.GetPrevious();

                            var otherCore = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionObject(versionObject);
                            hasFingerPrintMatch = otherCore != null &&
                                IecplLibraryTypeHelperInternal.CompareFingerprint(core, otherCore);
                        }
                    }
                }
            }

            return hasFingerPrintMatch;
        }

        private static bool HasAccessObjects(IIdent ident)
        {
            // Only extended storages have access objects; any other ident returns false.
            var sim = ident as ISimaticStorageExtended;
            return sim != null && HasAccessObjects(sim);
        }

        private static bool HasAccessObjects(ISimaticStorageExtended ident)
        {
            // Null or empty access object arrays both count as having none.
            var accessObject = ident.AccessObjects;
            return accessObject != null && accessObject.Length > 0;
        }

        /// <summary>
        /// Only instruction idents carry version conflict info; others get empty strings and false.
        /// </summary>
        private static bool VersionConflictInfo(IIdent ident, out string name, out string reqVersion)
        {
            var identInternal = ident as IInstructionInternal;
            if (identInternal != null)
                return identInternal.VersionConflictInfo(out name, out reqVersion);

            name = string.Empty;
            reqVersion = string.Empty;
            return false;
        }

        /// <summary>
        /// Same as VersionConflictInfo, but asks the library element's parent.
        /// </summary>
        internal bool ParentVersionConflictInfo(IIdent ident, out string name, out string reqVersion)
        {
            var identInternal = ident as IInstructionInternal;
            if (identInternal != null)
                return identInternal.LibraryElementServices.ParentVersionConflictInfo(out name, out reqVersion);

            name = string.Empty;
            reqVersion = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns null without a make context. Non-code blocks and idents without locations open
        /// the block itself; the first location's NetId of 0 points into the interface and any
        /// other value to a network.
        /// </summary>
        private ILocationNavigator GetLocationNavigator(IIdent ident)
        {
            var codeBlock = m_Block as ICodeBlock;

            // Try to find original location
            if (codeBlock == null || !ident.Locations.Any())
                return m_MakeContext?.Log.EditObject(IecplObject);

            var loc = ident.Locations.First();
            if (loc.NetId == 0)
                return BlockInterface.CreateLocationNavigator(loc.UId);

            return m_MakeContext?.Log.EditNetwork(codeBlock, loc.NetId, loc.UId);
        }

        /// <summary>
        /// For each location of an instruction, finds the library part its implementation needs in
        /// the project, copying it from the library when missing, and checks its block type and
        /// number. Mismatches are logged or registered as number and implementation detail changes;
        /// true only when every location was accepted.
        /// </summary>
        private bool CheckInstructionIdentAndCopyMissingPart(IInstruction instructionIdent)
        {
            var libraryProxy = ((IInstructionInternal)instructionIdent).GetLinkedLibraryProxy();
            // TRef proxies and missing proxies are treated as having no original part.
            var originalPart = libraryProxy == null || libraryProxy.IsTRef ? null :
                libraryProxy.GetLinkedObject(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.IsDerivedFrom);

            if (originalPart == null)
            {
                // A KHP block with hidden definition whose usages are all internal SFCs or SFBs
                // tolerates the missing part; other KHP blocks log it, and every case without a
                // part returns false.
                if (IsKHP)
                {
                    // old SPL-version? SFC/SFD from internal lib?
                    if (IecplObject.CoreObject.GetCoreAttributes().Protection == ProtectionMode.HiddenDefinition &&
                        IsSfcSfbFromInternalLib(instructionIdent, instructionIdent.Locations))
                    {
                        m_IgnoreIdentsWithKnownState.Add(instructionIdent.RefId);
                        return true;
                    }

                    LogMessage(BlockLogicError.KHP_SIMPLE_ACCESS_WRONG_SOURCE_CHANGE, string.Empty, instructionIdent.Display());
                }
                return false;
            }
            var success = true;
            var localCopy = false;
            foreach (var loc in instructionIdent.Locations)
            {
                var instructionUsage = instructionIdent.GetInstructionUsageForLocation(loc.NetId, loc.UId);
                var implDetails = instructionUsage.InstructionImplementation.GetImplementationDetails();

                // An undefined implementation on a supported KHP version throws unless a KHP
                // upgrade is pending; otherwise the location is skipped.
                if (implDetails.Implementation == TypeOfInstructionImplementation.Undefined)
                {
                    // Workaround for instructions which have been converted to be callable -> version expert. There is no proper way to handle this case currently :(
                    if (IsSupportedKHPVersion())
                    {
                        var upgradeService = IecplObject.GetLanguageService<IBlockUpgradeService>();
                        if (upgradeService == null || !upgradeService.HasKhpUpgradePending())
                        {
                            throw new InvalidOperationException(
                                "Implementation type of instruction is undefined");
                        }
                    }

                    continue;
                }

                // Built-in instructions have no block to check.
                if (implDetails.Implementation == TypeOfInstructionImplementation.BuiltIn)
                    continue;

                var targetObject = libraryProxy.GetTarget();
                var privateCompilerSelector = instructionUsage.PrivateCompilerSelector.GetPrivateCompilerSelector();
                var blockType = implDetails.Implementation.ToBlockType();
                // The part is first looked up in the project by its original part name.
                var block = LibraryService.GetPartFromPnvInstructionProxy(
                    libraryProxy, implDetails.OriginalPartName, targetObject).GetIECPLObject();

                if (block == null)
                {
                    // When the part is missing, the usage's own code block is tried, and then a
                    // copy of the library original into the project.
                    IBlock source = instructionUsage.InstructionImplementation.GetCodeBlock(privateCompilerSelector, true);
                    if (source == null)
                    {
                        var lib = libraryProxy.GetLinkedObject(CoreLibraryType.IsDerivedFrom);
                        if (lib != null)
                        {
                            var original = LibraryService.GetPartFromIECPLInstruction(lib, implDetails.OriginalPartName, targetObject);
                            if (original != null)
                            {
                                var core = LibraryService.CopyLibraryPartToProject(original, libraryProxy, targetObject, false);
                                source = core.GetIECPLObject() as IBlock;
                            }
                        }
                    }

                    // A part found nowhere fails the check and stops scanning the remaining
                    // locations.
                    if (source == null)
                    {
                        LogMessage("BL_LIBRARY_ELEMENT_NOT_FOUND", string.Empty,
                            instructionIdent.Display(), blockType.ToString() + implDetails.BlockNumber.ToString());
                        success = false;
                        break;
                    }

                    block = source;
                    localCopy = true;
                }

                // Only code blocks are checked; their expected number and name come from the
                // library info.
                if (block is ICodeBlock)
                {
                    // Members are not directly accessible from base interface
                    var loadable = ((ICodeBlock)block);
                    var info = loadable.PlcLibraryInfo;

                    var number = info.OriginalPartNumber;
                    var name = info.PartName;

                    // A block of the wrong type cannot be patched.
                    if (block.Blocktype != blockType)
                    {
                        LogMessage(BlockLogicError.INVALID_BLOCK_NO, string.Empty, name);
                        success = false;
                    }
                    else if (block.Number != number)
                    {
                        // onError stays true unless the classic branch already logged the
                        // mismatch.
                        var onError = true;
                        if (localCopy)
                        {
                            // Find block by the number in the proxy implementation details
                            var blocks = PLC.Lookup.FindBlocksByAddress(blockType, implDetails.BlockNumber);
                            if (blocks.Count > 0) // TRef lib copy?
                            {
                                // When blocks with the proxy's number exist, the copy's number is
                                // registered for patching.
                                RegisterBlockNumberChange(block, number);
                            }
                            else
                            {
                                var nav = block.CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
                                // Otherwise the copied block takes the library part's original
                                // number directly.
                                nav.Number = number;
                            }
                        }
                        else if (IsClassicPLC)
                        {
                            // On classic PLCs the number change of a non-copied part is logged and
                            // fails.
                            LogChangedBlockNumber(name, implDetails.BlockNumber, block.Number); // number of TRef lib changed
                            success = false;
                            onError = false;
                        }

                        if (onError && IsKHP)
                        {
                            // For KHP blocks the implementation details are updated to the block's
                            // current number and the number from the details is registered,
                            // replacing any registration made for the copy above.
                            RegisterImplementationDetailsChange(instructionUsage.InstructionImplementation, implDetails, block.Number, name);
                            RegisterBlockNumberChange(block, implDetails.BlockNumber);
                        }
                    }
                    else if (IsKHP && block.Number != implDetails.BlockNumber)
                    {
                        // Even with matching library numbers, a KHP block whose details hold an
                        // older number is patched the same way.
                        RegisterImplementationDetailsChange(instructionUsage.InstructionImplementation, implDetails, block.Number, name);
                        RegisterBlockNumberChange(block, implDetails.BlockNumber);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// True only when every location's implementation is a basic function block, a basic system
        /// function block, or has a block number of at least 65000; an empty list returns true.
        /// </summary>
        private static bool IsSfcSfbFromInternalLib(IInstruction instructionIdent,
            IEnumerable<CrossRefLocation> xRefLocations)
        {
            foreach (var loc in xRefLocations)
            {
                var instructionUsage = instructionIdent.GetInstructionUsageForLocation(loc.NetId, loc.UId);
                var implDetails = instructionUsage.InstructionImplementation.GetImplementationDetails();
                if (implDetails.Implementation != TypeOfInstructionImplementation.BasicFunctionBlock &&
                    implDetails.Implementation != TypeOfInstructionImplementation.BasicSystemFunctionBlock &&
                    implDetails.BlockNumber < 65000)
                    // check for SfcSfbs that violate the 64k boundary: 65001-65007
                    return false;
            }
            return true;
        }

        #region AfterPatches stuff

        /// <summary>
        /// Adapts the changed implementation details after the work of the patchers.
        /// </summary>
        private void AdaptChangedImplementationDetails()
        {
            // Nothing to apply when no instruction registered a change.
            if (m_ChangedImplementationDetails == null)
                return;

            foreach (var changedImplementationDetail in m_ChangedImplementationDetails)
            {
                // The implementation kind is kept; only the number and part name are replaced.
                changedImplementationDetail.InstructionImplementation.SetImplementationDetails(
                    changedImplementationDetail.InstructionImplementationDetails.Implementation,
                    changedImplementationDetail.Number,
                    changedImplementationDetail.PartName);
            }
        }

        #endregion AfterPatches stuff

        /// <summary>
        /// Logs a message specified by a <see cref="IMessageModule"/> and which may contain parameters
        /// that may be replaced in the message itself with the <see cref="ILocationNavigator"/> to be able to
        /// jump to the related message. Helper method to prevent the creation of the msg params structure.
        /// </summary>
        /// <param name="locNav">Location associated with this log message.</param>
        /// <param name="messageId">Message id to be logged.</param>
        /// <param name="msgParams">list of parameters to be replaced in the message.</param>
        /// <returns>The message cell if the logging was enabled, otherwise NULL.</returns>
        private IMessageCell LogMessage(ILocationNavigator locNav, string messageId,
            params object[] msgParams)
        {
            // Bundles the navigator and parameters so the final overload gets one argument.
            var messageCellParams = new MessageCellParameters(locNav, msgParams);
            return LogMessage(messageId, messageCellParams);
        }

        /// <summary>
        /// Logs a message specified by a <see cref="IMessageModule"/> and which may contain parameters
        /// that may be replaced in the message itself. Helper method to prevent the creation of the msg params structure.
        /// </summary>
        /// <param name="messageId">Message id to be logged.</param>
        /// <param name="msgParams">list of parameters to be replaced in the message.</param>
        /// <returns>The message cell if the logging was enabled, otherwise NULL.</returns>
        public IMessageCell LogMessage(string messageId, params object[] msgParams)
        {
            // Messages without a location get a null navigator.
            var messageCellParams = new MessageCellParameters(null, msgParams);
            return LogMessage(messageId, messageCellParams);
        }

        /// <summary>
        /// Logs a message specified by a <see cref="IMessageModule"/> and which may contain parameters
        /// that may be replaced in the message itself. Helper method to prevent the check for NULL.
        /// </summary>
        /// <param name="blockLogicError">BlockLogicError to be logged.</param>
        /// <param name="msgParams">list of parameters to be replaced in the message.</param>
        /// <returns>The message cell if the logging was enabled, otherwise NULL.</returns>
        public IMessageCell LogMessage(BlockLogicError blockLogicError, params object[] msgParams)
        {
            // The error is converted to its message id string first.
            return LogMessage(BlockLogicErrorConverter.GetString(blockLogicError), msgParams);
        }

        /// <summary>
        /// Logs a message specified by a <see cref="IMessageModule"/> and which may contain parameters
        /// that may be replaced in the message itself.
        /// </summary>
        /// <param name="messageId">Message id to be logged.</param>
        /// <param name="msgParams">list of parameters to be replaced in the message.</param>
        /// <returns>The message cell if the logging was enabled, otherwise NULL.</returns>
        private IMessageCell LogMessage(string messageId, MessageCellParameters msgParams)
        {
            // Returns null without a make context, so nothing is logged then.
            return m_MakeContext?.Log.Log(messageId, msgParams);
        }

        [ExcludeFromCodeCoverage]
        private string DebuggerDisplay()
        {
            var retval = "BlockPatcher(" + m_Block.Name + ")";

            // Evaluating this in a debugger may fill the version cache as a side effect.
            if (!IsSupportedKHPVersion())
                retval += "  [unsupported KHP-version]";

            return retval;
        }

        #endregion

        #region ITestInspectionAdapt8 Members

        ICoreObject[] VELVOTROLibraryUtilities.FindLibraryTypeInPlcProgram(string originalPartName, ICoreObject controllerTarget)
        {
            // Delegates to the PLC library utilities.
            return PLCLibraryUtilities.FindLibraryTypeInPlcProgramm(originalPartName, controllerTarget);
        }

        void ITestInspectionBlockPatcher.SetIsSupportedKHPVersion(bool isSupported)
        {
            // Overrides the cached version result for tests.
            m_IsSupportedVersion = isSupported;
        }

        bool ITestInspectionBlockPatcher.CheckInstructionIdent(IInstruction instructionIdent, IdentCheckResult chkResult)
        {
            // Exposes the private instruction check to tests.
            return CheckInstructionIdent(instructionIdent, chkResult);
        }

        #endregion ITestInspectionAdapt8 Members

        #region ITestsForOopPatch Members

        void ITestsForOopPatch.SetOopPatcher(IOopPatcher mockedPatcher)
        {
            // Replaces the OOP patcher used by PatchBlockNumbers with a test double.
            m_OopPatcher = mockedPatcher;
        }

        #endregion

        /// <summary>
        /// Immutable record of one deferred implementation detail update, created by
        /// RegisterImplementationDetailsChange and applied by AdaptChangedImplementationDetails.
        /// </summary>
        private struct ImplementationDetailsChange
        {
            public ImplementationDetailsChange(IInstructionImplementation instructionImplementation,
                IInstructionImplementationDetails instructionImplementationDetails, int number, string partName)
            {
                InstructionImplementation = instructionImplementation;
                InstructionImplementationDetails = instructionImplementationDetails;
                Number = number;
                PartName = partName;
            }

            public IInstructionImplementation InstructionImplementation { get; }

            public IInstructionImplementationDetails InstructionImplementationDetails { get; }

            public int Number { get; }

            public string PartName { get; }
        }
    }
}
