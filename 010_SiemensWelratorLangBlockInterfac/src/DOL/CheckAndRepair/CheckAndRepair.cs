/*
 * Checks, and when asked repairs, the stored interface of one block declaration: root part,
 * sub-parts, type library links, external types and their usages, set points, add-on attributes,
 * local IDs, constants, interface state flags, offsets and timestamps. Each public entry point
 * calls Setup, runs a fixed series of private steps that AND their outcome into Result or set it
 * to false, flushes dirty XML parts and unloads the declaration when repairing, and always ends
 * with Cleanup. Storage manager, root part, type category and parsers are cached lazily from the
 * declaration and cleared by Cleanup, so an instance can serve several runs one after another. The
 * nested ExternalsSummary walks all member lines to gather external type usages, then runs its
 * repair steps in a set order over what it collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Util.Context;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Scope = Siemens.Welrator.Lang.BlockInterface.Core.Storage.Scope;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Make;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.RootPart;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeInfo;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.XRef;
using Siemens.Welrator.Lang.IdentManager.Interfaces.Idents;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.Consistency.Facade;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Safety.Interfaces;
using OperandType = Siemens.Welrator.Lang.Model.Idents.OperandType;


namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
	/// <summary>Used for both check and repair</summary>
	internal sealed class CheckAndRepair
	{
        /// <summary>
        /// Added to the RefId of lines whose RId is a reference, so reference externals and
        /// instance externals share one integer key space in m_Externals and
        /// m_UnreferencedPartIndexes; for example, reference RefId 3 becomes key 2000000003 while
        /// instance RefId 3 stays 3.
        /// </summary>
        private const int s_ReferenceStart = 2000000000;
        /// <summary>
        /// LocalId value meaning no local ID is assigned yet; ValidateLIDs skips such lines
        /// entirely, and RepairLIDs passes it to GetNextLocalId when drawing a new ID.
        /// </summary>
        private const uint s_UnInitializedLocalId = 0u;
        /// <summary>
        /// Lowest local ID a member may carry and the starting value of the highest-ID search in
        /// ValidateLIDs; that check accepts exactly this value only on lines whose Id equals
        /// s_ExternalTypeMemberId.
        /// </summary>
        private const uint s_FirstMemberLocalId = 8u;
        /// <summary>
        /// Line Id with two effects: ExternalsInfo.AddUsage copies the line name into the usage
        /// only for it, and ValidateLIDs requires such lines to hold local ID 8 and all others to
        /// avoid it.
        /// </summary>
        private const uint s_ExternalTypeMemberId = 49u;

        /// <summary>
        /// Per-run state: the declaration is set in Setup, the other fields are filled lazily by
        /// the properties at the end of the class, and Cleanup resets all of them after every run.
        /// </summary>
        private IDeclaration m_Declaration;
        private IStorageManager m_StorageManager;
        private IExternalTypeInstanceManager m_ExternalTypeInstanceManager;
        private IXmlPartRoot m_Root;
	    private Category m_TypeCategory;
        private bool? m_SystemKnowHowProtected;
        private IParserUtilities m_ValueParser;
        private ISyntaxCheck m_SyntaxCheck;

        /// <summary>
        /// Shared by both public constructors; a null logger throws at construction time, before
        /// any run.
        /// </summary>
        private CheckAndRepair(Logger logger)
        {
            Logger = logger ?? throw new ArgumentNullException("logger");
        }

        /// <summary>
        /// Stores make information, which NeedsToBeCompiled consults; a null argument throws, so
        /// instances built here always have it, unlike those from the other public constructor.
        /// </summary>
        public CheckAndRepair(Logger logger, IMakeInformation makeInformation)
            : this(logger)
        {
            MakeInformation = makeInformation ?? throw new ArgumentNullException("makeInformation");
        }

	    /// <summary>
	    /// Builds the Logger from the message provider and log service; MakeInformation stays null,
	    /// so for instances made this way NeedsToBeCompiled always returns false.
	    /// </summary>
	    public CheckAndRepair(IConsistencyMessageProvider messageProvider, ICheckConsistencyLogger logService)
	        : this(new Logger(messageProvider, logService, true))
	    {}

        /// <summary>
        /// Wraps the core object in a new Declaration using the shared service provider and
        /// delegates to the declaration overload; repair defaults to true.
        /// </summary>
        public bool Run(ICoreObject checkObject, bool repair = true)
        {
            if (checkObject == null)
            {
                throw new ArgumentNullException("checkObject");
            }
            return Run(new Declaration(checkObject, DeclarationServiceProvider.Instance), repair);
        }

        /// <summary>
        /// Runs the full check sequence and returns Result. It returns false early when the root
        /// part is invalid during convert, or when no storage root exists otherwise. Sub-parts and
        /// their indices are handled before externals are collected, and the offset checks come
        /// after steps such as external collection that may call ResetOffsets. In repair mode dirty
        /// XML parts are flushed and the declaration unloaded before returning.
        /// </summary>
        public bool Run(IDeclaration decl, bool repair = true)
        {
            Setup(decl, repair);

            try
            {
                // During project convert the root part itself is checked and possibly repaired;
                // outside convert only the presence of a storage root is required.
                if (IsProjectConvertActive)
                {
                    if (!ValidateRootPart())
                    {
                        return false;
                    }
                }
                else if (StorageRootPart == null)
                {
                    return false;
                }

                ValidateVersionDataBlockRid();

                CheckAndRepairSubParts();
                // Merges external types that share a sub-part index before
                // CheckExternalsAndReferences keys externals by that index; it acts only in repair
                // mode and not for instance DBs.
                FixSubPartIndicesOfExternals();

                // System library relinking is limited to convert and skipped for instance DBs.
                if (IsProjectConvertActive && !Declaration.IsInstanceDB)
                {
                    CheckSystemLibraryDependencies(StorageRootPart.PartCoreObject);
                }

                CheckAndRepairTypeLibrary();
                CheckExternalsAndReferences();
                CheckRepairSetPoints();

                CheckNeededFlagsInCompiledBlocks();

                CheckAttributes();
                CheckRepairStructDepth();
                CheckRepairTypeInfo();
                CheckAndRepairSnapshot();

                // Offsets are only checked when the offset flags are consistent; see
                // HasConsistentOffsetFlags for the three cases.
                if (HasConsistentOffsetFlags(Declaration))
                {
                    CheckRepairOffsetsHighLevel();
                    CheckRepairOverlayMember();
                }
                else
                {
                    // Inconsistent flags mean the stored offsets cannot be trusted: repair
                    // discards them via ResetOffsets, a check-only run just fails.
                    Logger.LogInvalidOffsetSetting("HasOffsetsByTypeFlags", "false", Repair);
                    if (Repair)
                    {
                        Declaration.ResetOffsets();
                    }
                    else
                    {
                        Result = false;
                    }
                }

                CheckRepairInstanceDbTimestamps();

                // Uses the parameter, which Setup copied into Repair, so both always agree here.
                if (repair)
                {
                    decl.FlushDirtyXmlParts();
                    decl.UnloadDeclaration(true, false);
                }
                return Result;
            }
            finally
            {
                // Runs even when a step throws, so no declaration or cached manager is kept beyond
                // the call.
                Cleanup();
            }
        }

        /// <summary>
        /// Repair-mode pass that only collects externals and copies directly linked type library
        /// sub-parts below the local target; it runs no other checks and does not flush or unload
        /// the declaration.
        /// </summary>
        public void RelinkTypeLibDependencies(IDeclaration decl)
        {
            Setup(decl, true);

            try
            {
                ExternalsSummary externalsSummary = new ExternalsSummary(this);
                externalsSummary.CollectExternals();
                externalsSummary.CopyDirectlyLinkedTypeLibPartLocalDuringConvert();
            }
            finally
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Low-level variant: after root part validation, an instance DB without a storage root is
        /// logged as needing compile and fails; otherwise only optimized offsets are checked, using
        /// the two offset log callbacks.
        /// </summary>
        public bool RunLowLevel(IDeclaration decl, bool repair)
        {
            Setup(decl, repair);

            try
            {
                if (!ValidateRootPart())
                {
                    return false;
                }

                if (decl.IsInstanceDB && decl.StorageManager.Root == null)
                {
                    Logger.LogCompile();
                    return false;
                }

                CheckRepairOffsetsLowLevel offsetsLowLevel = new CheckRepairOffsetsLowLevel(
                    decl, Logger.LogInvalidOptimizedOffsets, Logger.LogInvalidOptimizedOffsetsExternals);
                Result &= offsetsLowLevel.Check();

                if (repair)
                {
                    decl.FlushDirtyXmlParts();
                    decl.UnloadDeclaration(true, false);
                }

                return Result;
            }
            finally
            {
                Cleanup();
            }
        }
        
        /// <summary>
        /// Result starts as true on every run, so each run's outcome reflects only that run's
        /// findings; CheckObject is the declaration's core object.
        /// </summary>
        private void Setup(IDeclaration checkObject, bool repair)
        {
            m_Declaration = checkObject ?? throw new ArgumentNullException("checkObject");
            CheckObject = checkObject.CoreObject;
            Repair = repair;
            Result = true;
        }

        /// <summary>
        /// A passing check returns at once. In repair mode a failed Repair logs the type-library
        /// variant message and fails without the general message; a successful repair, or any
        /// check-only run, logs the general RID message, the latter also clearing Result.
        /// </summary>
        private void ValidateVersionDataBlockRid()
        {
            var decl = Declaration;
            var checkAndRepair = new CheckRepairVersionDataBlockRid();
            if (checkAndRepair.Check(decl))
            {
                return;
            }

            if (Repair)
            {
                if (!checkAndRepair.Repair(decl, IsProjectConvertActive))
                {
                    Logger.LogVersionDataBlockRidTypeLibrary();
                    Result = false;
                    return;
                }
            }
            else
            {
                Result = false;
            }

            Logger.LogVersionDataBlockRid();
        }

        /// <summary>
        /// The logger is handed over only outside convert, so check messages are silent during
        /// convert; repair is performed only during convert, so outside it any detected problem
        /// fails the run even in repair mode.
        /// </summary>
        private void CheckRepairTypeInfo()
        {
            var checkAndRepair = new CheckRepairTypeInfo();
            if (checkAndRepair.Check(Declaration, IsProjectConvertActive ? null : Logger, MakeInformation))
            {
                return; // nothing to do. Everything is fine.
            }

            if (Repair && IsProjectConvertActive)
            {
                checkAndRepair.Repair(Declaration);
            }
            else
            {
                Result = false;
            }
        }
        
        private void CheckRepairStructDepth()
        {
            var checkAndRepair = new CheckRepairStructDepth(Declaration, Logger, Repair, IsProjectConvertActive);
            // The calculated struct depth set is passed only during convert; it is an instance
            // field that Cleanup does not clear, so its entries carry over between runs of the
            // same instance.
            Result &= checkAndRepair.CheckRepair(IsProjectConvertActive ? m_CalculatedStructDepth : null);
        }

        private void CheckAndRepairSnapshot()
        {
            ICheckAndRepairSnapshotServiceProvider provider = new CheckAndRepairSnapshotServiceProvider();
            ICheckAndRepair checkAndRepairSnapshot = new CheckAndRepairSnapshot(Logger, Repair, Declaration, provider);
            Result &= checkAndRepairSnapshot.CheckAndRepair();
        }

        private void CheckAndRepairTypeLibrary()
        {
            ICheckAndRepairTypeLibraryServiceProvider provider = new CheckAndRepairTypeLibraryServiceProvider();
            ICheckAndRepair checkAndRepairTypeLibrary = new CheckAndRepairTypeLibrary(Declaration, Repair, Logger, provider);
            Result &= checkAndRepairTypeLibrary.CheckAndRepair();
        }

        private void CheckAndRepairSubParts()
        {
            ICheckAndRepair checkAndRepairSubParts = new CheckAndRepairSubParts(Declaration, Repair, Logger, CheckAndRepairSubPartsServiceProvider.Instance);
            Result &= checkAndRepairSubParts.CheckAndRepair();
        }

        /// <summary>
        /// The structural view covers all elements and the same view object is both checked and
        /// repaired; the message is logged before the repair decision.
        /// </summary>
        private void CheckRepairOverlayMember()
        {
            IMemberStructuralView mbrTable = Declaration.CreateStructuralView(ViewElements.All);
            var checker = new CheckRepairOverlayMemberSize();
            if (checker.Check(mbrTable))
            {
                return;
            }

            Logger.LogInvalidOverlayMemberSizes();
            if (Repair)
            {
                checker.Repair(mbrTable);
            }
            else
            {
                Result = false;
            }
        }

        /// <summary>
        /// During convert, external block sizes are checked and repaired with a callback that
        /// discards messages, and Result is left untouched; outside convert the high-level offset
        /// checker decides Result.
        /// </summary>
        private void CheckRepairOffsetsHighLevel()
        {
            if (IsProjectConvertActive)
            {
                var checkRepairSizes = new CheckRepairExternalBlockSizes(Declaration, (name, area, usageSize, blockSize) => { });
                var state = checkRepairSizes.Check(); // Always do this check to have PGCD records available when block is compiled on device!
                checkRepairSizes.Repair(state);
                return;
            }

            var checkRepairOffsetsHighLevel = new CheckRepairOffsetsHighLevel(Declaration, Logger, Repair);
            Result &= checkRepairOffsetsHighLevel.CheckRepair();
        }

        /// <summary>
        /// Compares the set point count computed from the members with the root part's stored
        /// SetPointCount; both numbers go into the message, and repair stores the computed count.
        /// </summary>
        private void CheckRepairSetPoints()
        {
            var checkAndRepair = new CheckRepairSetPointCount(Declaration);
            if (checkAndRepair.Check())
            {
                return;
            }

            bool repair = Repair;
            Logger.LogWrongSetPointCount(CheckObject, checkAndRepair.CalculatedSetPointCount, Declaration.RootPart.SetPointCount, repair);

            if (repair)
            {
                checkAndRepair.Repair();
            }
            else
            {
                Result = false;
            }
        }

        /// <summary>
        /// Instance DB timestamps are repaired only during convert; outside convert any mismatch is
        /// logged and fails the run, even in repair mode.
        /// </summary>
        private void CheckRepairInstanceDbTimestamps()
        {
            var checkAndRepair = new CheckRepairInstanceDbTimestamps(CheckRepairInstanceDbTimestampsServiceProvider.Instance);
            if (checkAndRepair.Check(Declaration))
            {
                return;
            }

            if (Repair && IsProjectConvertActive)
            {
                checkAndRepair.Repair(Declaration);
            }
            else
            {
                Logger.LogInstanceDbTimestamps();
                Result = false;
            }
        }

        /// <summary>
        /// True only when make information exists and reports the block as needing compile; a block
        /// for which TryGetNeedsToBeCompiled finds no entry counts as not needing it.
        /// </summary>
        private bool NeedsToBeCompiled(ICoreObject block)
        {
            if (MakeInformation == null)
            {
                return false;
            }

            bool value;
            return MakeInformation.TryGetNeedsToBeCompiled(block, out value) && value;
        }

        /// <summary>
        /// Returns true when the offset timestamps are not valid, since there is nothing to
        /// compare. With valid timestamps the root part must report offsets valid by type flags and
        /// the NewOffsetHandling state must be clear; for example valid timestamps, flag set and
        /// NewOffsetHandling set yield false.
        /// </summary>
        internal static bool HasConsistentOffsetFlags(IDeclaration decl)
        {
            if (!ModelHelper.HasValidOffsetTimestamps(decl))
            {
                return true;
            }

            if (!decl.RootPart.GetOffsetsValidByTypeFlags(decl.IsInstanceDB))
            {
                return false;
            }

            if (decl.Has(InterfaceState.NewOffsetHandling))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// One entry per distinct external, keyed in ExternalsSummary by RefId (offset for
        /// references); it holds the resolved external block and its name, the external type from
        /// the matching manager, the sub-part, and the usages of every line that refers to it.
        /// </summary>
        private sealed class ExternalsInfo
        {
            public bool IsReference { get; }
            public string ExternalName { get; }
            public ICoreObject ExternalBlock { get; }
            public IExternalType ExternalType { get; private set; }
            public int SubPartIndex { get; private set; }
            public IXmlPartRoot SubPart { get; set; }
            public PEDictionary<string, Usage> Usages { get; }

            /// <summary>
            /// SetTypeRef runs first because it fills SubPart, ExternalType and SubPartIndex; it
            /// also overwrites the subPartIndex argument with the line's raw RefId, so for
            /// references SubPartIndex is the index without s_ReferenceStart.
            /// </summary>
            public ExternalsInfo(XmlPartLine line, bool isReference, int subPartIndex)
            {
                IsReference = isReference;
                SubPartIndex = subPartIndex;
                SetTypeRef(line);
                // Without a sub-part, the block comes from the type data; for references it falls
                // back to the reference manager's block at the line's RefId. ExternalName stays
                // null when no block is found.
                if (SubPart == null)
                {
                    ExternalBlock = line.TypeData.GetExternalType();
                    if (ExternalBlock == null && isReference)
                    {
                        ExternalBlock = line.ContainingPart.ExternalTypeReferenceManager.GetReferencedBlock(line.RefId);
                    }
                    ExternalName = ExternalBlock?.GetName();
                }
                else
                {
                    var partCoreObject = SubPart.PartCoreObject;
                    ExternalBlock = InterfaceModelHelper.GetDependentBlockFromRoot(partCoreObject, line.Declaration.CoreObject);
                    // With a sub-part, the current block name is used only when a block is found,
                    // the part is linked to a using block and it is not from a library; otherwise
                    // the block name recorded in the sub-part's version data is used.
                    if (ExternalBlock != null && partCoreObject.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) != null && !SubPart.IsFromLib)
                    {
                        ExternalName = ExternalBlock?.GetName();
                    }
                    else
                    {
                        ExternalName = SubPart.VersionData.BlockName;
                    }
                }
                Usages = new PEDictionary<string, Usage>();
            }

            /// <summary>
            /// Creates a usage for the line's member, keyed by the member ID text; the usage name
            /// is set only for lines whose Id is s_ExternalTypeMemberId.
            /// </summary>
            public void AddUsage(XmlPartLine line)
            {
                var usage = new Usage(ExternalType, line);
                if (line.Id == s_ExternalTypeMemberId)
                {
                    usage.Name = line.Name;
                }

                Usages.Add(line.MemberID.ToString(), usage);
            }

            /// <summary>
            /// Reads the RefId, the external type from the reference or instance manager (chosen by
            /// IsReference) and the sub-part; CreateMissingExternals calls it again after the
            /// line's reference changes so this entry matches the new external type.
            /// </summary>
            public void SetTypeRef(XmlPartLine line)
            {
                SubPartIndex = line.RefId;
                var manager = line.ContainingPart.StorageRootPart.GetExternalTypeManager(IsReference);
                ExternalType = manager.GetExternalTypeRef(line);
                SubPart = line.ChildrenPart as XmlPartRoot;
            }

            /// <summary>
            /// Debug text, for example "RefTo ExternalName='Motor'  subPartIdx=3  Usages=2" for a
            /// reference used by two lines.
            /// </summary>
            public override string ToString()
            {
                string s = (IsReference ? "RefTo " : null) +
                           "ExternalName='" + ExternalName + "'  subPartIdx=" + SubPartIndex +
                           "  Usages=" + Usages.Count;
                return s;
            }
        }

        /// <summary>
        /// Collects and repairs the externals of one storage root. The constructor seeds the
        /// unreferenced sets with every external type and sub-part index; CollectExternals removes
        /// each one a line uses and records missing externals, wrong type names and wrong RIDs in
        /// lazily created maps; the public steps then consume those maps in the order
        /// CheckExternalsAndReferences calls them.
        /// </summary>
        [DebuggerDisplay("Externals: {StorageManager,nq}  n={m_Externals.Count}")]
        private sealed class ExternalsSummary
        {
            private readonly CheckAndRepair m_Checker;
            private readonly PEDictionary<int, ExternalsInfo> m_Externals;
            private readonly PEHashSet<IExternalType> m_UnreferencedExternals;
            private readonly PEHashSet<int> m_UnreferencedPartIndexes;
            private PEDictionary<XmlPartLine, ExternalsInfo> m_MissingExternal;
            private PEDictionary<XmlPartLine, ExternalsInfo> m_WrongTypeNames;
            private PEDictionary<XmlPartLine, RId2> m_WrongRids;
            private List<ExternalsInfo> m_IgnoreExternalNameDiff;
            private List<ExternalsInfo> m_IgnoreReferenceNameDiff;

            private IXmlPartRoot StorageRootPart { get; }
            private IStorageManager StorageManager => StorageRootPart.StorageManager;
            private bool Repair { get; }
            private Logger Logger => m_Checker.Logger;
            /// <summary>
            /// Write-only; assigning writes the owning checker's Result directly, so these steps
            /// can only set it and never AND into it.
            /// </summary>
            private bool Result { set { m_Checker.Result = value; } }
            public bool BlockMustBeCompiled { get; private set; }
            private bool IsInsideTypeLibrary => StorageManager.Block.IsInsideTypeLibrary();

            /// <summary>
            /// Copies the repair flag and storage root from the checker at construction, so a
            /// summary reflects the checker state at that moment.
            /// </summary>
            public ExternalsSummary(CheckAndRepair checker)
            {
                this.m_Checker = checker;
                StorageRootPart = checker.StorageRootPart;
                this.Repair = checker.Repair;
                m_Externals = new PEDictionary<int, ExternalsInfo>();
                m_UnreferencedExternals = new PEHashSet<IExternalType>();
                m_UnreferencedPartIndexes = new PEHashSet<int>();
                PrepareUnreferencedItems();
            }

            /// <summary>
            /// Every external type from both managers starts as unreferenced. Sub-part indexes are
            /// positions in SubParts: every entry advances the counter but only XmlPartRoot entries
            /// are added. Referenced blocks get indexes from s_ReferenceStart upward, where a null
            /// entry still consumes an index; for example references [A, null, B] add 2000000000
            /// and 2000000002.
            /// </summary>
            private void PrepareUnreferencedItems()
            {
                foreach (IExternalType et in StorageRootPart.ExternalTypeInstanceManager.ExternalTypes)
                {
                    m_UnreferencedExternals.Add(et);
                }

                foreach (IExternalType et in StorageRootPart.ExternalTypeReferenceManager.ExternalTypes)
                {
                    m_UnreferencedExternals.Add(et);
                }

                int i = -1;
                foreach (IXmlPartBase subPart in StorageRootPart.SubParts)
                {
                    i++;
                    if (subPart is XmlPartRoot)
                    {
                        m_UnreferencedPartIndexes.Add(i);
                    }
                }

                using (var references = InterfaceModelHelper.GetReferencedBlocks(StorageRootPart.PartCoreObject))
                {
                    i = s_ReferenceStart - 1;
                    foreach (ICoreObject cap in references)
                    {
                        i++;
                        if (cap != null)
                        {
                            m_UnreferencedPartIndexes.Add(i);
                        }
                    }
                }
            }

            /// <summary>
            /// Starts the recursive walk at the storage root; the maps filled here drive all later
            /// steps.
            /// </summary>
            public void CollectExternals()
            {
                CollectExternals(StorageRootPart);
            }

            /// <summary>
            /// Recurses into structs and sections; a null or empty part ends the branch. External
            /// type lines are added after the block type check. Invalid types with a root sub-part
            /// are added unless their type error is already MsgTypeUnknown; during convert an
            /// unprotected invalid line with no sub-part and no type error receives that error. Any
            /// new type error invalidates offsets, which are reset once per part visited.
            /// </summary>
            private void CollectExternals(IXmlStructuralPartBase part)
            {
                if (part == null || part.TotalMemberCount == 0)
                {
                    return;
                }

                var decl = StorageManager.Declaration;
                bool isProtected = decl.BlockLogicObject.ObjectState.ProtectionLevel == ProtectionLevel.KnowHowProtected; // types of protected blocks are not available
                bool typeInfosInvalidated = false;

                foreach (XmlPartLine line in part.LineCollection)
                {
                    if (line.IsStructOrSection())
                    {
                        CollectExternals(line.ChildrenPart);
                    }
                    else
                    {
                        var td = line.TypeData;
                        if (td.IsExternalType)
                        {
                            typeInfosInvalidated |= AddWithBlockTypeCheck(line);
                        }
                        else if (!td.IsValid)
                        {
                            if (line.ChildrenPart is XmlPartRoot)  // Check and Repair MsgTypeUnknown-Error (is missing)
                            {
                                // Lines that already carry the MsgTypeUnknown error are not added,
                                // so their sub-part indexes stay in the unreferenced set.
                                if ((decl.GetError(line.MemberID, MemberProperty.Type) as ICompileMessage)?.FeedbackMessageId != "MsgTypeUnknown")
                                {
                                    typeInfosInvalidated |= AddWithBlockTypeCheck(line);
                                }
                            }
                            else if (CheckAndRepair.IsProjectConvertActive && !isProtected
                                && line.ChildrenPart == null
                                && decl.GetError(line.MemberID, MemberProperty.Type) == null)
                            {
                                SetTypeUnknownError(line);
                                typeInfosInvalidated = true;
                            }
                        }
                    }
                }

                // The reset happens after the whole part has been walked, so several new type
                // errors in one part cause a single reset.
                if (typeInfosInvalidated)
                {
                    decl.ResetOffsets();
                }
            }

            /// <summary>
            /// Returns true only when a type error was set, which tells the caller to reset
            /// offsets. A wrong block type in check mode adds nothing and changes nothing, so that
            /// external is not counted as used.
            /// </summary>
            private bool AddWithBlockTypeCheck(XmlPartLine line)
            {
                if (IsCorrectBlockType(line))
                {
                    Add(line);
                }
                else if (Repair) // wrong BlockType --> set type error
                {
                    SetTypeUnknownError(line);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Lines without a root sub-part pass. An invalid type uses the kind derived from its
            /// operand type, and an Unknown operand type passes. A sub-part with UDT context needs
            /// a data block kind, one with FB context an instance or enum data block kind; any
            /// other context passes. For example an FB sub-part with kind DataBlock returns false.
            /// </summary>
            private static bool IsCorrectBlockType(XmlPartLine line)
            {
                var subPart = line.ChildrenPart as XmlPartRoot;
                if (subPart == null)
                {
                    return true;
                }

                var td = line.TypeData;
                var kind = td.Kind;
                if (kind == TypeDataKind.Invalid)
                {
                    if (td.OperandType == TypeClass.Unknown)  // Wrong type, but still known as local type - no block of unknown type required.
                    {
                        return true;
                    }
                    kind = TypeClassUtilities.GetTypeDataKind(td.OperandType);
                }

                switch (subPart.InterfaceContext & InterfaceContext.BlockTypeMask)
                {
                    case InterfaceContext.Udt:
                        return kind == TypeDataKind.DataBlock;

                    case InterfaceContext.Fb:
                        return kind == TypeDataKind.InstanceDataBlock || kind == TypeDataKind.EnumDataBlock;
                }
                return true;
            }

            /// <summary>
            /// Gives the line an unknown-type error of major category, detaches it from its
            /// external by setting RefId to -1 and dirties its part; Add later treats RefId -1 as
            /// not being an external.
            /// </summary>
            private static void SetTypeUnknownError(XmlPartLine line)
            {
                var plError = CompilerErrorFactory.CreateTypeError(
                    "MsgTypeUnknown",
                    line.TypeName);
                line.InvalidateType(plError, TypeErrorCategory.Major);
                line.SetTypeError(plError);
                line.RefId = -1;
                line.ContainingPart.SetDirty(true);
            }

            /// <summary>
            /// RefId -1 is accepted silently only when the type has no error or the
            /// MsgTypeArrayOfMultiInstanceNotAllowed error; any other type error with RefId -1
            /// throws.
            /// </summary>
            private void Add(XmlPartLine line)
            {
                int refId = line.RefId;
                if (refId == -1)
                {
                    var error = StorageManager.Declaration.GetError(line.MemberID, MemberProperty.Type);
                    if (error == null || error.FeedbackMessageId == "MsgTypeArrayOfMultiInstanceNotAllowed")
                    {
                        return; // ST MultiInstance (protected)
                    }
                    throw new InvalidOperationException($"{line}: is not an external");
                }

                // Reference externals are moved into the upper key range so they never share a key
                // with an instance sub-part index.
                bool isRefInterface = line.RIdRaw.IsReference;
                if (isRefInterface)
                {
                    refId += s_ReferenceStart;
                }

                // First use of a key creates the entry and marks its external type and index as
                // referenced; for a reference with an implementation RefId, that instance index
                // and its external type are marked as referenced too.
                ExternalsInfo tdi;
                if (!m_Externals.TryGetValue(refId, out tdi))
                {
                    // external is not contained inside collection yet
                    tdi = new ExternalsInfo(line, isRefInterface, refId);
                    m_Externals.Add(refId, tdi);

                    if (tdi.ExternalType != null)
                    {
                        m_UnreferencedExternals.Remove(tdi.ExternalType);
                    }
                    m_UnreferencedPartIndexes.Remove(refId);
                    if (isRefInterface && line.ImplementationRefId != -1)
                    {
                        m_UnreferencedPartIndexes.Remove((int)line.ImplementationRefId);
                        IExternalType et = StorageRootPart.ExternalTypeInstanceManager.GetExternalTypeRef((int)line.ImplementationRefId);
                        m_UnreferencedExternals.Remove(et);
                    }
                }
                tdi.AddUsage(line);

                // No external type exists for this line in its manager; CreateMissingExternals
                // creates or reuses one later.
                if (tdi.ExternalType == null)
                {   // missing external
                    if (m_MissingExternal == null)
                    {
                        m_MissingExternal = new PEDictionary<XmlPartLine, ExternalsInfo>();
                    }
                    m_MissingExternal.Add(line, tdi);
                }

                // For library types the RID of the innermost element type (arrays and references
                // unwrapped) must equal the block RID in the sub-part's version data; mismatches
                // are kept for FixWrongRids.
                if (line.TypeData.IsLibraryType)
                {
                    var subPart = tdi.SubPart;
                    if (subPart != null)
                    {
                        var lineRIdExpected = new RId2(subPart.VersionData.BlockRID);
                        var td = line.TypeData;
                        while (td.IsArray || td.IsReference)
                        {
                            td = td.ElementTypePrivate;
                        }
                        var lineRId = td.RIdRaw;
                        if (lineRId != lineRIdExpected)
                        {
                            if (m_WrongRids == null)
                            {
                                m_WrongRids = new PEDictionary<XmlPartLine, RId2>();
                            }
                            m_WrongRids.Add(line, lineRIdExpected);
                        }
                    }
                }

                // Names are compared only for non-library types with a known external name, and an
                // exact ordinal match ends the checks. A difference is classed in order as an
                // accepted reference difference, an accepted external difference (including when
                // the block's current name equals the type name), or a wrong type name handled by
                // FixWrongTypeNames.
                if (tdi.ExternalName != null && !line.TypeData.IsLibraryType)
                {   // check for inconsistencies in name
                    var typeName = GetTypeName(line.TypeData);
                    if (tdi.ExternalName.Equals(typeName, StringComparison.Ordinal))
                    {
                        return;
                    }

                    if (IgnoreReferenceNameDifference(tdi))
                    {
                        if (m_IgnoreReferenceNameDiff == null)
                        {
                            m_IgnoreReferenceNameDiff = new List<ExternalsInfo>();
                        }
                        m_IgnoreReferenceNameDiff.Add(tdi);
                        return;
                    }

                    if (IgnoreExternalNameDifference(tdi) || tdi.ExternalBlock?.GetName() == typeName)
                    {
                        if (m_IgnoreExternalNameDiff == null)
                        {
                            m_IgnoreExternalNameDiff = new List<ExternalsInfo>();
                        }
                        m_IgnoreExternalNameDiff.Add(tdi);
                        return;
                    }

                    if (m_WrongTypeNames == null)
                    {
                        m_WrongTypeNames = new PEDictionary<XmlPartLine, ExternalsInfo>();
                    }
                    m_WrongTypeNames.Add(line, tdi);
                }
            }

            /// <summary>
            /// True when the external was already accepted, or, for references only, when the block
            /// is a TRef or carries the CompileBlock make level, or when the owning declaration
            /// carries the Rename make level.
            /// </summary>
            private bool IgnoreReferenceNameDifference(ExternalsInfo external)
            {
                if (m_IgnoreReferenceNameDiff != null && m_IgnoreReferenceNameDiff.Contains(external))
                {
                    return true;
                }

                if (!external.IsReference)
                {
                    return false;
                }

                var block = external.ExternalBlock;
                if (block != null && (block.IsTRef || block.HasMakeLevel(MakeLevel.CompileBlock)))
                {
                    return true; // block was copied, because types are opposite (compileable/non compileable). No distinct copies of type used.
                }

                var owner = StorageManager.Declaration.CoreObject;
                if (owner != null && owner.HasMakeLevel(MakeLevel.Rename))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Inside a type library a difference is accepted unless the external name starts with
            /// the literal prefix below; during convert it never is. Otherwise TRef blocks are
            /// accepted, and so are sub-parts whose part name starts with "xBIVE:" or "tBIVE:".
            /// </summary>
            private bool IgnoreExternalNameDifference(ExternalsInfo external)
            {
                if (m_IgnoreExternalNameDiff != null && m_IgnoreExternalNameDiff.Contains(external))
                {
                    return true;
                }

                if (IsInsideTypeLibrary)
                {
                    return !external.ExternalName.StartsWith("hg1jahs3gd0jgs", StringComparison.Ordinal);   // TempRenamedType must be allowed in type library to be automatically renamed
                }

                if (CheckAndRepair.IsProjectConvertActive)
                {
                    return false;
                }

                if (external.ExternalBlock != null && external.ExternalBlock.IsTRef)
                {
                    return true; // block was copied, because types are opposite (compileable/non compileable). No distinct copies of type used.
                }

                string name = external.SubPart.PartCoreObject.GetName();
                return name.StartsWith("xBIVE:", StringComparison.Ordinal) || name.StartsWith("tBIVE:", StringComparison.Ordinal);
            }

            /// <summary>
            /// For a reference to an array the element type's name is used. A valid type returns
            /// the name without double quotes; an invalid type's name is first passed by reference
            /// through TypeParser.ParseArray, which may rewrite it, and the result is unquoted.
            /// </summary>
            private static string GetTypeName(ITypeDataPrivate td)
            {
                var typeName = td.IsReference && td.IsArray ? td.ElementTypePrivate.ElementName : td.ElementName;
                if (td.IsValid)
                {
                    return typeName.RemoveDoubleQuotes();
                }

                string elementType;
                TypeParser.ParseArray(ref typeName, out elementType);
                return typeName.RemoveDoubleQuotes();
            }

            /// <summary>
            /// Runs only in repair mode and only for data blocks and language library blocks.
            /// Externals with neither a name nor a sub-part are dropped: their external type goes
            /// back into the unreferenced set, each usage line gets the unknown-type error and
            /// leaves the missing map, and the block is marked interface-modified with new
            /// timestamps; offsets are reset if any line changed.
            /// </summary>
            public void RemoveMissingExternalsWithoutSubParts()
            {
                if (!Repair)
                {
                    return;
                }

                if (m_Checker.TypeCategory != Category.DataBlock && m_Checker.TypeCategory != Category.LanguageLibraryBlock) // library blocks have template interface for first compile
                {
                    return;
                }

                var decl = m_Checker.Declaration;
                var removeExternalIndices = new List<int>();
                bool offsetsInvalid = false;
                foreach (ExternalsInfo external in m_Externals.Values)
                {
                    // Such externals have no block and no part to rebuild from, so the only repair
                    // is to turn their lines into type errors.
                    if (external.ExternalName == null && external.SubPart == null)
                    {
                        Logger.LogMissingExternalType(external.ExternalType?.Name + " - no external block", true);
                        removeExternalIndices.Add(external.SubPartIndex);
                        if (external.ExternalType != null)
                        {
                            m_UnreferencedExternals.Add(external.ExternalType);
                        }

                        foreach (Usage usage in external.Usages.Values)
                        {
                            var line = (XmlPartLine)decl.LookupPath(usage.MemberID);
                            if (line != null)
                            {
                                m_MissingExternal?.Remove(line);
                                offsetsInvalid = true;
                                SetTypeUnknownError(line);
                            }
                        }
                    }
                }

                if (removeExternalIndices.Count == 0)
                {
                    return;
                }

                foreach (int index in removeExternalIndices)
                {
                    // removing must be done in two steps to avoid InvalidOperationException
                    m_Externals.Remove(index);
                }

                // Runs only when at least one external was dropped, because the early return above
                // skips all updates otherwise.
                decl.BlockLogicObject.CurrentChangeState = ChangeState.InterfaceModified;
                UpdateTimestamps(decl);

                if (offsetsInvalid)
                {
                    decl.ResetOffsets();
                }
            }

            /// <summary>
            /// What no line uses after CollectExternals is reported: the sub-parts left in
            /// m_UnreferencedPartIndexes and the external types left in m_UnreferencedExternals. On
            /// repair the unused external types are dropped from their manager.
            /// </summary>
            public void RemoveUnreferencedExternals()
            {
                // Materialized so leftover indexes can be looked up by position.
                var subParts = StorageRootPart.SubParts.ToList();
                foreach (int index in m_UnreferencedPartIndexes)
                {
                    // Indexes from s_ReferenceStart on stand for referenced blocks, not sub-parts.
                    if (index < subParts.Count && subParts[index].PartCoreObject != null)
                    {
                        Logger.LogUnusedPartInContainer(subParts[index].PartCoreObject);
                    }
                }

                // Each leftover external type is logged; in repair mode it is removed from
                // whichever of the two managers holds it, and only that manager is marked dirty.
                foreach (IExternalType et in m_UnreferencedExternals)
                {
                    Logger.LogCheckErrorInvalidExternalTypeInstance(et);
                    if (!Repair)
                    {
                        continue;
                    }

                    foreach (var manager in new IExternalTypeManager[] { StorageRootPart.ExternalTypeInstanceManager, StorageRootPart.ExternalTypeReferenceManager })
                    {
                        if (manager.ExternalTypes.Remove(et))
                        {
                            manager.SetDirty();
                            Logger.LogRepairSuccessInvalidExternalTypeInstance(et);
                        }
                    }
                }
            }

            /// <summary>
            /// One timestamp value is written to the block timestamps and to the root version data,
            /// so both carry the same time afterwards.
            /// </summary>
            private void UpdateTimestamps(IDeclaration declaration)
            {
                var now = DateTimeExtensions.EnhancedUtcNow;
                declaration.BlockTimestamps.Set(Timestamps.OfflineGenerated | Timestamps.Generated | Timestamps.Compiled, now);
                var rootData = declaration.RootPart.VersionData;
                rootData.InterfaceModified = now;
                rootData.StructureModified = now;
            }

            /// <summary>
            /// Handles each line that lacked an external type. Instance externals without a block
            /// cannot be rebuilt and fail the run; unrepaired ones are removed from m_Externals so
            /// ValidateExternals skips them. In repair mode the first line of an external creates
            /// its type (UseExternalType without a sub-part, otherwise a new reference or instance
            /// entry with the line as usage); later lines of the same external only call
            /// UseExternalType.
            /// </summary>
            public void CreateMissingExternals()
            {
                if (m_MissingExternal == null)
                {
                    return;
                }

                var fixedExternalInfo = new PEHashSet<ExternalsInfo>();
                foreach (KeyValuePair<XmlPartLine, ExternalsInfo> kv in m_MissingExternal)
                {
                    var line = kv.Key;
                    var tdi = kv.Value;
                    int oldRefId = line.RefId;
                    bool repair = Repair;
                    if (tdi.SubPart == null)
                    {   // missing external instance
                        if (tdi.ExternalBlock == null)
                        {
                            // Clears both the run's Result and the local repair flag, so this line
                            // is logged as not repaired and skipped below.
                            Result = repair = false;    // external does not exist
                        }
                        Logger.LogMissingExternalType(GetTypeName(line.TypeData), repair);
                    }
                    else
                    {   // missing external reference
                        Logger.LogMissingExternalTypeRef(tdi.SubPart, tdi.SubPartIndex);
                    }

                    if (!repair)
                    {
                        m_Externals.Remove(oldRefId);
                        continue;
                    }

                    var manager = StorageRootPart.GetExternalTypeManager(tdi.IsReference);
                    // Add returns false when this external already received a type earlier in this
                    // loop, so only its usage is registered.
                    if (!fixedExternalInfo.Add(tdi)) // same block with another sub part index found
                    {
                        manager.UseExternalType(line);
                        if (line.RefId != oldRefId)
                        {
                            line.ContainingPart.SetDirty(true);
                        }
                        continue;
                    }

                    // missing external
                    if (tdi.SubPart == null)
                    {
                        manager.UseExternalType(line);
                    }
                    else
                    {
                        var et = tdi.IsReference
                            ? (IExternalType)
                                new ExternalTypeReference((IExternalTypeReferenceManager)manager, tdi.ExternalBlock, tdi.SubPartIndex)
                            : new ExternalTypeInstance((IExternalTypeInstanceManager)manager, null, tdi.SubPart, tdi.SubPartIndex);
                        manager.ExternalTypes.Add(et);
                        manager.AddUsage(et, line);
                    }
                    StorageRootPart.SetDirty(true);

                    BlockMustBeCompiled = true; // due to new inconsistency PLC-block must be compiled, because RId will exist in compiled block (stored somewhere)
                    // A changed RefId alters the line's stored data, so its containing part must
                    // be saved as well as the root.
                    if (line.RefId != oldRefId)
                    {
                        line.ContainingPart.SetDirty(true);
                    }

                    // correct data of member (updated CRC would be wrong, because subpart has changed)
                    tdi.SetTypeRef(line);
                }
            }

            /// <summary>
            /// Logs each wrong type name and, in repair mode, rewrites it to the external name.
            /// After repairs, dirty parts are flushed; outside a type library the declaration
            /// timestamps are updated for the trigger section, constant roots get the block
            /// attributes copied, and a Temp trigger also requests an interface make.
            /// </summary>
            public void FixWrongTypeNames()
            {
                if (m_WrongTypeNames == null)
                {
                    return;
                }

                // Stays Unknown in check mode, so nothing after the loop runs without a repair.
                Section triggerSection = Section.Unknown;
                foreach (KeyValuePair<XmlPartLine, ExternalsInfo> kv in m_WrongTypeNames)
                {
                    var line = kv.Key;
                    var tdi = kv.Value;
                    Logger.LogETDifference(line.Name, GetTypeName(line.TypeData), "Type");
                    if (Repair)
                    {
                        ExternalsManagerUtilities.UpdateLineTypeName(tdi.ExternalType, line, tdi.ExternalName, false);

                        // Once Temp is chosen it is kept; Comment is chosen only while every
                        // repaired line so far lies in a no-copy section.
                        if (triggerSection != Section.Temp)
                        {
                            var section = line.Section;
                            triggerSection = Utilities.InsideNoCopySection(section)
                                ? Section.Comment
                                : Section.Temp;
                        }
                    }
                }

                if (triggerSection != Section.Unknown)
                {
                    StorageManager.FlushDirtyXmlParts();
                    if (!IsInsideTypeLibrary)
                    {
                        StorageManager.Declaration.UpdateTimeStamps(DeclarationChanges.UpdateExternalType, triggerSection);
                        if (StorageManager.Root.PartCoreObject.GetCoreAttributes().IsConstant)
                        {
                            VersionElementWorkflowHandler.Instance.SetBlockAttributesToInterfaceVersionRoot(StorageManager.Declaration.CoreObject, StorageManager.Root.PartCoreObject, true);
                        }

                        if (triggerSection != Section.Comment)
                        {
                            StorageManager.Block.SetMakeInterface(true);
                        }
                    }
                }
            }

            /// <summary>
            /// Repair replaces the line type's RID with the expected block RID while keeping the
            /// array flag and reference target of the current RID.
            /// </summary>
            public void FixWrongRids()
            {
                if (m_WrongRids == null)
                {
                    return;
                }

                foreach (var kv in m_WrongRids)
                {
                    var line = kv.Key;
                    var expectedRid = kv.Value;
                    var td = line.TypeData;
                    Logger.LogExternalRidDifference(line.Name, GetTypeName(td), expectedRid.ToDebugString());
                    if (Repair)
                    {
                        td.RId = new RId2(expectedRid, td.IsArray, td.RefTo);
                        line.ContainingPart.SetDirty(true);
                    }
                }
            }

            /// <summary>
            /// Neptune environments are treated like type libraries and never receive local copies.
            /// For each external the missing sub-part is relinked first, because the copy step and
            /// ValidateExternal read the SubPart that this may set.
            /// </summary>
            public void ValidateExternals()
            {
                bool isTypeLibrary = IsInsideTypeLibrary || StorageManager.Declaration.PLC.Environment == TargetEnvironment.Neptune;
                var root = StorageRootPart.Declaration.CoreObject;
                var copyVersionElement = root.GetCopyVersionElement(false);
                foreach (var external in m_Externals.Values)
                {
                    RelinkMissingExternalSubParts(external);
                    if (!isTypeLibrary)
                    {
                        CopyDirectlyLinkedTypeLibPartLocal(external, copyVersionElement);
                    }
                    ValidateExternal(external);
                }
            }

            /// <summary>
            /// During unconvert external parts can be missing, in that case all links to 
            /// external parts in the empty sec-libs must be restored at the end of convert.
            /// </summary>
            internal void CopyDirectlyLinkedTypeLibPartLocalDuringConvert()
            {
                bool isTypeLibrary = IsInsideTypeLibrary || StorageManager.Declaration.PLC.Environment == TargetEnvironment.Neptune;
                if (isTypeLibrary)
                {
                    // we don't want to copy in type lib
                    return;
                }

                var root = StorageRootPart.Declaration.CoreObject;
                var copyVersionElement = root.GetCopyVersionElement(false);
                foreach (var external in m_Externals.Values)
                {
                    CopyDirectlyLinkedTypeLibPartLocal(external, copyVersionElement);
                }
            }

            /// <summary>
            /// Acts on externals with a sub-part and no library reference whose part lies below
            /// another target than the declaration. Check mode only logs. Repair copies the part
            /// into the declaration's part container, links the copy to a matching or newly created
            /// type library element below the target, renames it, places it at the same sub-part
            /// index and releases the original version element.
            /// </summary>
            private void CopyDirectlyLinkedTypeLibPartLocal(ExternalsInfo external, ICoreObject copyVersionElement)
            {
                var subPart = external.SubPart;
                if (subPart == null || external.ExternalType.LibRef != null) // ignore type library instance DBs
                {
                    return;
                }

                var decl = StorageManager.Declaration;
                var partCoreObject = subPart.PartCoreObject;
                var libPart = partCoreObject.GetTarget();
                if (libPart == decl.Target)
                {
                    return;
                }
                if (!Repair)
                {
                    Logger.LogExternalPartBelowOtherTarget(
                        partCoreObject,
                        libPart?.GetName() ?? "<type lib container>");
                    return;
                }

                // Looks for a matching element below the declaration's target first; only when
                // none exists is a link target created from the external name and the part's block
                // class.
                var matchingStorageObject = InterfaceModelHelper.GetMatchingTypeLibElementBelowTarget(
                    partCoreObject, decl.Target, copyVersionElement);
                if (matchingStorageObject == null)
                {
                    var blockType = InterfaceModelHelper.GetBlockClass(partCoreObject);
                    matchingStorageObject = InterfaceModelHelper.FindOrCreateLinkTarget(decl.Target, external.ExternalName, blockType);
                }

                var declContainer = XmlPartUtility.GetPartContainer(decl);
                var declContainerContext = declContainer.Context;
                var insertLink = declContainerContext.Meta.GetRelation(BlockInterfaceContainerBase.InterfaceParts);
                var copy = declContainerContext.CopyObjects(new[] { partCoreObject }, declContainer, insertLink)[0];
                InterfaceModelHelper.SetBlockToVersionElementLink(matchingStorageObject, copy);
                var coreAttributes = copy.GetCoreAttributes();
                string n = coreAttributes.Name;
                // Everything up to and including the first colon is replaced; for example
                // "tBIVE:Motor/..." becomes "xBIVE:Motor/...", and a name without a colon keeps
                // all of its text after the new prefix because IndexOf returns -1.
                coreAttributes.Name = "xBIVE:" + n.Substring(n.IndexOf(':') + 1);

                var structureManager = StorageManager.Root;
                // The core object slot and the storage root's part list are both updated so the
                // model and the loaded XML parts stay in step.
                structureManager.PartCoreObject.SetPartAt(external.SubPartIndex, copy, true);
                external.SubPart = (XmlPartRoot)structureManager.AddPart(external.SubPartIndex, copy);
                decl.BlockLogicObject.BuildInfo.SetMakeInterface(false);
                VersionElementWorkflowHandler.Instance.ReleaseVersionElement(partCoreObject);

                Logger.LogExternalPartBelowOtherTarget(partCoreObject, copy.Id.ToString());
            }

            /// <summary>
            /// Acts only on externals without a sub-part. References get their missing
            /// referenced-block link reinserted when repairing outside a type library context.
            /// Instance externals need a free index and a block root of the right kind; repair
            /// locks that root, inserts it at the index and, when its CRCs differ from the stored
            /// external type, invalidates offsets and requires a compile.
            /// </summary>
            private void RelinkMissingExternalSubParts(ExternalsInfo external)
            {
                if (external.SubPart != null)
                {
                    return;
                }

                if (external.ExternalBlock == null && external.ExternalType.LibRef == null && !IsInsideTypeLibrary)
                {
                    if (!external.IsReference || !(external.ExternalType.LibRef != null )) // type library instance DBs have no link
                    {
                        Logger.LogMissingExternalType(external.ExternalType.Name + " - no external block ", false);
                        Result = false;
                    }
                    return;
                }

                if (external.IsReference)
                {
                    var manager = StorageRootPart.ExternalTypeReferenceManager;
                    var refBlock = manager.GetReferencedBlock(external.SubPartIndex);
                    if (refBlock == null && !IsInsideTypeLibrary)
                    {
                        bool repair = Repair && !StorageRootPart.Has(InterfaceContext.TypeLibrary);
                        Logger.LogMissingExternalType(external.ExternalName + " - missing link to referenced block", repair);
                        if (repair)
                        {
                            manager.InsertReferencedBlock(external.ExternalBlock, external.SubPartIndex);
                            external.SubPart = manager.GetSubPart(external.SubPartIndex);
                        }
                    }
                }
                else
                {
                    // A part already at this index means another external owns it, so the run
                    // fails without repair.
                    var subPart = StorageRootPart.GetSubPart(external.SubPartIndex);
                    if (subPart != null)
                    {
                        Logger.LogMissingExternalType(external.ExternalName + " - subPart in use ", false);
                        Result = false;
                        return; // must not happen, because all parts with link to wrong block must be available and linked from exactly one place
                    }

                    var root = external.ExternalBlock == null ? null : InterfaceModelHelper.GetRootPart(external.ExternalBlock);
                    if (root == null)
                    {
                        Logger.LogMissingExternalType(external.ExternalName + " - no external root ", false);
                        Result = false;
                        return;
                    }

                    var rootContext = InterfaceModelHelper.GetRootContext(root);
                    // Accepted only for a UDT root when the external is not a multi-FB, or an FB
                    // root when it is; for example a UDT root with IsMultiFB true makes both sides
                    // of the comparison true and is rejected.
                    if ((!InterfaceModelHelper.Has(rootContext, InterfaceContext.Udt) && !InterfaceModelHelper.Has(rootContext, InterfaceContext.Fb)) ||
                        InterfaceModelHelper.Has(rootContext, InterfaceContext.Udt) == external.ExternalType.IsMultiFB)
                    {
                        Logger.LogMissingExternalType(external.ExternalName + " - wrong external block ", false);
                        Result = false;
                        return;
                    }

                    Logger.LogMissingExternalType(external.ExternalName, Repair);
                    if (Repair)
                    {
                        VersionElementWorkflowHandler.Instance.LockVersionElement(root);
                        StorageRootPart.PartCoreObject.SetPartAt(external.SubPartIndex, root, true);
                        external.SubPart = (XmlPartRoot)StorageRootPart.AddPart(external.SubPartIndex, root);

                        var decl = StorageRootPart.Declaration;
                        decl.CoreObject.GetAttributeSet<IMakeData>().SeqNo = ushort.MaxValue;

                        // Differing CRC or offset CRC means the inserted part changed the layout,
                        // so the block state, make data and offset handling flag are updated to
                        // force recompilation.
                        if (external.ExternalType is IExternalTypeInstance extTypeInstance &&
                            (extTypeInstance.CRC != external.SubPart.CRC || extTypeInstance.OffsetCRC != external.SubPart.OffsetCRC))
                        {
                            decl.BlockLogicObject.CurrentChangeState = ChangeState.InterfaceModified;
                            decl.CoreObject.GetAttributeSet<IMakeData>().OffsetsValid = false;
                            decl.Set(InterfaceState.NewOffsetHandling, true);
                            BlockMustBeCompiled = true;
                        }
                    }
                }
            }

            /// <summary>
            /// A differing external name is logged and, in repair mode, written into the external
            /// type unless CanExternalTypeBeIgnored accepts the difference; a null external name
            /// skips the name check. Usages are validated for every external, and instance
            /// externals also get the usage order (FBs only) and set point checks.
            /// </summary>
            private void ValidateExternal(ExternalsInfo external)
            {
                var et = external.ExternalType;
                if (external.ExternalName != et.Name && external.ExternalName != null)
                {
                    bool ignoreExternalBlock = CanExternalTypeBeIgnored(external);
                    if (!ignoreExternalBlock)
                    {
                        Logger.LogETDifference("<ExternalTypeRef>", external.ExternalName, "ETR-name=" + et.Name);
                        if (Repair)
                        {
                            et.Name = external.ExternalName;
                            StorageRootPart.SetDirty(true);
                        }
                    }
                }

                ValidateUsages(et, external.Usages);
                if (!external.IsReference)
                {
                    if (StorageManager.Declaration.BlockTypeFamily == BlockTypeFamily.FuncBlock)
                    {
                        CheckArrangementOfUsages(et);
                    }
                    CheckSetPointAtUsages(et, external);
                }
            }

            /// <summary>
            /// References use the reference rule and non-library instance sub-parts use the
            /// external-name rule; sub-parts from a library always count as ignorable.
            /// </summary>
            private bool CanExternalTypeBeIgnored(ExternalsInfo external)
            {
                bool ignoreExternalBlock = true;
                if (external.IsReference)
                {
                    // External references can be used to reference BIVE (submember IDB of 1200 CPU), which has other names, therefore wrongly assumed inconsistent
                    ignoreExternalBlock = IgnoreReferenceNameDifference(external);
                }
                else if (!external.SubPart.IsFromLib) // type library no longer supported
                {
                    ignoreExternalBlock = IgnoreExternalNameDifference(external);
                }
                return ignoreExternalBlock;
            }

            /// <summary>
            /// Compares the stored usages of an external type with those built from the lines and
            /// consumes existingUsages while doing so. A stored usage with no matching line, or
            /// with a different name or section, is redundant; a matching one is removed from
            /// existingUsages. Whatever remains afterwards is missing and is added in repair mode.
            /// </summary>
            private void ValidateUsages(IExternalType et, PEDictionary<string, Usage> existingUsages)
            {
                var decl = StorageManager.Declaration;
                // Library blocks and instance DBs that are not failsafe skip comment-section
                // usages during the comparison.
                bool removeComments = decl.IsLibraryBlockOrIDB && !decl.IsFailsafe;

                // existing usages could contain outdated information and must be checked
                bool hasChanges = false;
                // Walks backward so RemoveAt does not shift the indexes still to be visited.
                for (int usageIndex = et.Usages.Count; --usageIndex >= 0; )
                {
                    Usage usage = et.Usages[usageIndex];

                    if (removeComments && usage.Section == Section.Comment)
                    {   // ignore comments in library blocks
                        continue;
                    }
                    Usage exUsage;
                    if (!existingUsages.TryGetValue(usage.Path, out exUsage))
                    {
                        Logger.LogRedundantUsage(et.Name, usage.MemberID);
                        if (Repair)
                        {
                            hasChanges = true;
                            et.Usages.RemoveAt(usageIndex);
                        }
                        continue;
                    }
                    if (exUsage.Name == usage.Name && exUsage.Section == usage.Section)
                    {
                        existingUsages.Remove(usage.Path);
                    }
                    else
                    {
                        Logger.LogRedundantUsage(et.Name, usage.MemberID);
                        if (Repair)
                        {
                            hasChanges = true;
                            et.Usages.RemoveAt(usageIndex);
                        }
                    }
                }

                // Entries still present had no stored usage; the new usage copies name, path and
                // section from the line-based one.
                foreach (Usage u in existingUsages.Values)
                {
                    Logger.LogMissingUsage(u.MemberID, u.Name, et.Name);
                    if (Repair)
                    {
                        hasChanges = true;
                        et.Usages.Add(new Usage(et, u.Name, u.Path, u.Section));
                    }
                }

                if (hasChanges)
                {
                    StorageRootPart.SetDirty(true);
                }
            }

            /// <summary>
            /// A usage outside a no-copy section that appears after one inside is out of order.
            /// Repair moves each such usage to the front in turn, which reverses their relative
            /// order: usages [A, N, B, C] with only N in a no-copy section become [C, B, A, N].
            /// </summary>
            private void CheckArrangementOfUsages(IExternalType et)
            {
                // no usage of a copy section after a usage inside a no-copy section
                var errors = new List<Usage>();
                bool hasError = false;
                foreach (Usage usage in et.Usages)
                {
                    if (Utilities.InsideNoCopySection(usage.Section))
                    {   // all errors after this have to be moved at the end
                        hasError = true;
                    }
                    else if (hasError)
                    {
                        errors.Add(usage);
                    }
                }

                if (errors.Count == 0)
                {   // no error found
                    return;
                }

                Logger.LogETUsageArrangement(et.Name);
                if (Repair)
                {
                    foreach (Usage usage in errors)
                    {
                        et.Usages.Remove(usage);
                        et.Usages.Insert(0, usage); // insert at start of collection
                    }
                    StorageRootPart.SetDirty(true);
                }
            }

            /// <summary>
            /// The expected flag is true only when the sub-part has a non-zero set point count, the
            /// declaration is not failsafe and the usage lies in Local or Temp. Since the flag
            /// differs from the expectation whenever it is logged, toggling it in repair sets it to
            /// the expected value. Without version data nothing is checked.
            /// </summary>
            private void CheckSetPointAtUsages(IExternalType et, ExternalsInfo external)
            {
                var subPart = external.SubPart;
                var data = subPart?.VersionData;
                if (data == null)
                {
                    return;
                }

                int setPointCount = data.SetPointCount;
                bool isFailsafe = StorageManager.Declaration.IsFailsafe;
                foreach (Usage usage in et.Usages)
                {
                    bool shouldHaveSetPoint = !isFailsafe && (usage.Section == Section.Local || usage.Section == Section.Temp);
                    if (usage.HasSetPoint != ((setPointCount != 0) && shouldHaveSetPoint))
                    {
                        Logger.LogWrongSetPointAtUsage(usage.MemberID, et.Name);

                        if (Repair)
                        {
                            usage.HasSetPoint = !usage.HasSetPoint;
                            StorageRootPart.SetDirty(true);
                        }
                    }
                }
            }

            /// <summary>
            /// Skipped for classic PLCs and, outside convert, for declarations without offsets.
            /// Counts Local usages of multi-FB external types; a type error on any of them abandons
            /// the check. Inside a type library, usages of ExtendedFb types are also counted apart,
            /// and the stored count may equal either the full count or the count minus that part;
            /// for example with 3 usages, 1 of them ExtendedFb, stored values 3 or 2 pass.
            /// </summary>
            public void CheckMultiFbCount()
            {
                var manager = StorageRootPart.ExternalTypeInstanceManager;
                var decl = StorageRootPart.Declaration;
                if (decl.IsClassicPLC || (!IsProjectConvertActive && !decl.HasOffsets))
                {
                    return;
                }

                var declCore = decl.CoreObject;
                var isInsideTypeLibrary = declCore.IsInsideTypeLibrary();
                var expectedMultiFbCount = 0;
                var expectedMultiFbCountExcludingTlibs = 0;
                foreach (IExternalType et in manager.ExternalTypes)
                {
                    if (!et.IsMultiFB)
                    {
                        continue;
                    }
                    var tempCount = 0;
                    foreach (Usage usage in et.Usages)
                    {
                        if (usage.Section != Section.Local)
                        {
                            continue;
                        }
                        var declError = decl.GetError(usage.MemberID, MemberProperty.Type) as ICompileMessage;
                        if (declError != null)
                        {
                            return; // if there is an error, accept wrong MultiFB count.
                        }
                        tempCount++;
                    }
                    expectedMultiFbCount += tempCount;
                    if (isInsideTypeLibrary && InterfaceModelHelper.Has(et.SubPart.VersionData.Context, InterfaceContext.ExtendedFb))
                    {
                        expectedMultiFbCountExcludingTlibs += tempCount;
                    }
                }
                if (manager.MultiFBCount == expectedMultiFbCount)
                {
                    return;
                }

                if (manager.MultiFBCount == expectedMultiFbCount - expectedMultiFbCountExcludingTlibs) // this inconsistency is only wrong on ST-side (error in subSS converter corrected 2009-03-13)
                {
                    return; // MultiFB within type library uncorrect but known, not affecting offsets
                }

                // Log inconsistency found in IDB via PE message to protocol file
                Logger.LogETDifference("<MultiFB Count>", manager.MultiFBCount.ToString(), expectedMultiFbCount.ToString());
                if (Repair)
                {
                    // Repair stores the full count, not the reduced one.
                    manager.MultiFBCount = expectedMultiFbCount;
                    StorageRootPart.SetDirty(true);
                }
            }
        }

        /// <summary>
        /// Recursive check of local IDs for a list of lines. Lines with ID 0 are skipped, including
        /// their children; struct and section children are checked first against their own part.
        /// IDs below 8 are invalid, and so is any line where exactly one of "ID is 8" and "Id is
        /// 49" holds; a second line with an already seen ID is invalid too. In repair mode the
        /// largest valid ID (at least 8) is passed to TrySetHighestLocalId before invalid lines get
        /// new IDs.
        /// </summary>
        public static void ValidateLIDs(IXmlStructuralPartBase part, IEnumerable<ILine> lines, bool repair = true, Logger logger = null)
        {
            var membersWithValidLocalIds = new PEDictionary<uint, ILine>();
            var membersWithInvalidLocalIds = new List<ILine>();

            // save memberwithvalidLocalIds to PEDictionary, save all members with invalid LocalId into PEList
            var highestLocalId = s_FirstMemberLocalId;
            foreach (var line in lines)
            {
                var localId = line.LocalId;
                if (localId == s_UnInitializedLocalId)
                {
                    continue;
                }

                if (line.ChildrenPart is XmlStructurePart)
                {   // struct or section
                    // The recursive call passes neither the logger nor the outer part, so child
                    // lines are checked and repaired within their own part.
                    ValidateLIDs(line.ChildrenPart, line.Lines, repair);
                }

                // Examples: local ID 8 on an ordinary member is invalid, local ID 12 on a line
                // with Id 49 is invalid, local ID 12 on an ordinary member passes this test.
                if ((localId < s_FirstMemberLocalId) ||
                    (localId == s_FirstMemberLocalId ^ line.Id == s_ExternalTypeMemberId))
                {   // new localId not valid
                    logger?.LogInvalidLocalIdAtMember(localId, line.MemberID);
                    membersWithInvalidLocalIds.Add(line);
                    continue;
                }

                // The first line seen with an ID keeps it; every later line with the same ID is
                // collected for repair.
                if (membersWithValidLocalIds.ContainsKey(localId))
                {   // two members with same localId - localId of the second member is invalid too
                    logger?.LogAmbiguousLocalIdAtMember(localId, line.MemberID);
                    membersWithInvalidLocalIds.Add(line);
                    continue;
                }

                // member with valid localId
                membersWithValidLocalIds.Add(localId, line);
                highestLocalId = Math.Max(highestLocalId, localId);
            }

            if (repair)
            {
                if (highestLocalId != s_UnInitializedLocalId)
                {
                    // Setting the highest ID before RepairLIDs draws new IDs lets GetNextLocalId
                    // start above every valid ID found.
                    part.TrySetHighestLocalId(highestLocalId);
                }

                if (membersWithInvalidLocalIds.Count != 0)
                {
                    RepairLIDs(part, membersWithValidLocalIds, membersWithInvalidLocalIds);
                }
            }
        }

        /// <summary>
        /// Each invalid line triggers one newly drawn ID. When the line's current ID belongs to a
        /// valid member, the invalid line has a complex type and that member does not, the member
        /// receives the new ID and the invalid line keeps the old one; otherwise the invalid line
        /// receives the new ID. Every assigned ID is added to the map so later duplicates are
        /// compared against it.
        /// </summary>
        private static void RepairLIDs(IXmlStructuralPartBase part, PEDictionary<uint, ILine> membersWithValidLocalIds, List<ILine> membersWithInvalidLocalIds)
        {
            foreach (var line in membersWithInvalidLocalIds)
            {
                var newLocalId = part.GetNextLocalId(s_UnInitializedLocalId);
                if (membersWithValidLocalIds.ContainsKey(line.LocalId))
                {
                    var lineWithLocalId = membersWithValidLocalIds[line.LocalId];
                    // change localId of complex type (which should have no localId per definition) if one of both has a complex type
                    if (line.TypeData.IsComplexType() && !lineWithLocalId.TypeData.IsComplexType())
                    {
                        SetLocalId(lineWithLocalId, newLocalId);
                        membersWithValidLocalIds.Remove(line.LocalId);
                        membersWithValidLocalIds.Add(newLocalId, lineWithLocalId);
                        continue;
                    }
                }
                SetLocalId(line, newLocalId);
                membersWithValidLocalIds.Add(newLocalId, line);
            }
        }

        /// <summary>
        /// The cast requires the line to be an XmlPartLine; the containing part is dirtied so the
        /// new ID is saved.
        /// </summary>
        private static void SetLocalId(ILine line, uint localId)
        {
            ((XmlPartLine)line).LocalId = localId;
            line.ContainingPart.SetDirty(true);
        }

        /// <summary>
        /// Skipped for roots from a library and for technological or runtime-created objects. Paths
        /// of each add-on data container are split into resolvable members and dangling paths,
        /// checked by container type, and dangling paths are removed in repair mode. Constant
        /// states, used UIDs, value and structural constants follow; non-instance DBs then get the
        /// offset flag, runtime ID and local ID checks, instance DBs the NewOffsetHandling state
        /// check.
        /// </summary>
        private void CheckAttributes()
        {
            if (StorageRootPart.IsFromLib)
            {
                return;
            }
            if (TypeCategory == Category.TechnologicalObject || TypeCategory == Category.RuntimeCreatedObject)
            {
                return; // no attribute information for these block types available
            }

            var validMembers = new List<IMember>(32);
            var invalidPaths = new List<string>();
            foreach (var addOnDataContainer in StorageManager.AddOnDataContainers) // SRBBRSAO-3018 (AEX monitored addresses may be contained in ValuePartManager)
            {
                // The two lists are reused for each container and emptied first, so findings never
                // leak between containers.
                validMembers.Clear();
                invalidPaths.Clear();
                foreach (var path in addOnDataContainer.Paths)
                {
                    var member = addOnDataContainer.FindMemberByPath(path);
                    if (member == null)
                    {
                        invalidPaths.Add(path);
                        continue;
                    }
                    validMembers.Add(member);
                }

                CheckAttributes(addOnDataContainer, validMembers, invalidPaths);
                if (Repair && invalidPaths.Count != 0)
                {
                    // Paths are removed with an ident manager registered and its missing-ident
                    // check disabled for the duration of the removal.
                    using (var identManager = Declaration.RegisterIdentManager())
                    using (identManager.DisableMissingIdentCheck())
                    {
                        foreach (var path in invalidPaths)
                        {
                            addOnDataContainer.RemovePath(path);
                        }
                    }
                }
            }


            CheckConstantSpecificInterfaceStates();
            CheckRepairUsedUIds();
            CheckValueConstants();
            CheckRepairStructuralConstantByIdent();

            if (!Declaration.IsInstanceDB)
            {
                CheckOffsets1200V3Flag();
                CheckRepairStructureRuntimeIDs();
                ValidateLIDs();
            }
            else
            {
                // 1200 V4 used within LoadableBinaries, which has no route to source interface
                if (Declaration.Has(InterfaceState.NewOffsetHandling) && !Declaration.Has(InterfaceState.PositionMappingVec2))
                {
                    Logger.LogInvalidInterfaceState(InterfaceState.NewOffsetHandling, false);
                    if (Repair)
                    {
                        Declaration.Set(InterfaceState.NewOffsetHandling, false);
                    }
                }
            }

            // The error store is checked during convert, inside a type library, or for blocks
            // outside master copies that make information does not report as needing compilation.
            if (IsProjectConvertActive || CheckObject.IsInsideTypeLibrary() || (!CheckObject.IsInsideMasterCopies() && !NeedsToBeCompiled(CheckObject)))
            {
                StorageManager.ErrorStore.CheckAndRepair(Repair, (path, info) =>
                                                                     {
                                                                         Logger.LogMemberNotAvailable("error", info, path, true);
                                                                     }, (expected, actual) =>
                                                                        {
                                                                            Logger.LogInvalidInterfaceState(expected, actual);
                                                                        });
            }

            // For a repaired instance DB of an extended FB whose linked source is a TRef and whose
            // root error store is empty, the compile error and new mapping flags are cleared in
            // the root version data.
            if (Repair && Declaration.BlockTypeFamily == BlockTypeFamily.InstanceDB && StorageRootPart.Has(InterfaceContext.ExtendedFb))
            {
                var source = StorageRootPart.PartCoreObject.GetLinkedBlock();
                if (source?.IsTRef == true && StorageRootPart.VersionData.ErrorStore.Length == 0)
                {
                    StorageRootPart.VersionData.State &= ~(InterfaceState.CompileError | InterfaceState.NewMappingByName | InterfaceState.NewMappingByStructuralPosition);
                    // The declaration's own flags are cleared only when the storage manager's
                    // error store is empty as well.
                    if (StorageManager.ErrorStore.Count == 0)
                    {
                        Declaration.Set(InterfaceState.CompileError | InterfaceState.NewMappingByName | InterfaceState.NewMappingByStructuralPosition, false);
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the used-UID checker and ANDs its outcome into Result.
        /// </summary>
        private void CheckRepairUsedUIds()
        {
            var checkRepairUsedUIds = new CheckRepairUsedUIds(Logger);
            Result &= checkRepairUsedUIds.CheckRepair(Declaration, Repair);
        }

        /// <summary>
        /// Delegates to the structural-constants-by-ident checker with a new version element
        /// workflow handler and ANDs its outcome into Result.
        /// </summary>
        private void CheckRepairStructuralConstantByIdent()
        {
            var checkRepair = new CheckRepairStructuralConstantsByIdent(new VersionElementWorkflowHandler(), Logger);
            Result &= checkRepair.CheckRepair(Declaration, Repair);
        }

        /// <summary>
        /// Dispatches on the concrete container class; containers of any other class get no
        /// specific check, although the caller still removes their dangling paths in repair mode.
        /// </summary>
        private void CheckAttributes(IAddOnDataContainer container, List<IMember> validMembers, List<string> invalidPaths)
        {
            var valuePartManager = container as ValuePartManager;
            if (valuePartManager != null)
            {
                CheckValues(valuePartManager, validMembers, invalidPaths);
                return;
            }

            var commentpartManager = container as CommentPartManager;
            if (commentpartManager != null)
            {
                CheckComments(commentpartManager, invalidPaths);
                return;
            }

            var udaPartManager = container as UDAPartManager;
            if (udaPartManager != null)
            {
                CheckUserDefinedAttributes(udaPartManager, validMembers, invalidPaths);
                return;
            }

            var structuralConstantManager = container as StructuralConstantManager;
            if (structuralConstantManager != null)
            {
                CheckStructuralConstants(structuralConstantManager, validMembers, invalidPaths);

            }
        }

        /// <summary>
        /// Skipped for language library blocks. Each inconsistent state logs its own message;
        /// missing slots in check mode on a PositionMappingVec2 declaration with an ExtendedFb root
        /// log a different message. Any non-Ok state is repaired in repair mode, and Result is not
        /// changed here.
        /// </summary>
        private void CheckRepairStructureRuntimeIDs()
        {
            if (TypeCategory == Category.LanguageLibraryBlock)
            {
                return;
            }

            IDeclaration decl = Declaration;
            var repairer = new CheckRepairRuntimeIDs();
            switch (repairer.Check(decl))
            {
                case RIdConsistencyState.Ok:
                    return;

                case RIdConsistencyState.MissingSlots:
                    if (!Repair && decl.Has(InterfaceState.PositionMappingVec2) && InterfaceModelHelper.Has(StorageRootPart.InterfaceContext, InterfaceContext.ExtendedFb))
                    {
                        Logger.LogStructureRIdsNotAdapted();
                    }
                    else
                    {
                        Logger.LogMissingStructSlots();
                    }
                    break;

                case RIdConsistencyState.InvalidSlots:
                    Logger.LogInvalidStructSlots();
                    break;

                case RIdConsistencyState.DuplicatedRIds:
                    Logger.LogDuplicatedStructureRId();
                    break;
            }
            if (Repair)
            {
                repairer.Repair(decl);
            }
        }

        /// <summary>
        /// Applies only to compiled FBs of the 1200 family outside the excluded categories, and
        /// skips know-how protected blocks that have offsets. The OffsetsV3 context flag must match
        /// the GenerateOffsets1200V3 feature; repair sets or clears the flag to match, and Result
        /// is not changed.
        /// </summary>
        private void CheckOffsets1200V3Flag()
        {
            if (TypeCategory == Category.TechnologicalObject || TypeCategory == Category.RuntimeCreatedObject
                || TypeCategory == Category.MasterData || TypeCategory == Category.LanguageLibraryBlock)
            {
                return; // no decision can be made until library downloader reworked completely / technolog objs unknown
            }

            if (Declaration.BlockType != BlockClass.FuncBlk || Declaration.PlcFamily != PlcFamily.Plc1200)
            {
                return; // return if block is no FB for 1200, because V3_13_8 is not possible / used for custom applications
            }

            if (Declaration.BlockLogicObject.CurrentChangeState != ChangeState.Compiled)
            {
                return;
            }

            if (Declaration.IsKnowHowProtected && Declaration.HasOffsets)
            {
                return;
            }

            var context = StorageRootPart.VersionData.Context;
            bool isSet = context.Has(InterfaceContext.OffsetsV3);

            if (isSet != Declaration.Features.GenerateOffsets1200V3)
            {
                Logger.LogInvalidOffset1200V3Flag(isSet);
                if (Repair)
                {
                    if (Declaration.Features.GenerateOffsets1200V3)
                    {
                        StorageRootPart.VersionData.Context |= InterfaceContext.OffsetsV3;
                    }
                    else
                    {
                        StorageRootPart.VersionData.Context &= ~InterfaceContext.OffsetsV3;
                    }
                }
            }
        }

        /// <summary>
        /// Dangling paths are only logged here; the caller removes them. A valid member's value is
        /// removed in repair mode when the member cannot hold it, or when no value error is stored,
        /// the value fails IsValidValue and this is not a first compile.
        /// </summary>
        private void CheckValues(ValuePartManager valuePartManager, List<IMember> validMembers, List<string> invalidPaths)
        {
            foreach (var path in invalidPaths)
            {
                Value failedValue = valuePartManager.Data[path];
                Logger.LogMemberNotAvailable("value", failedValue.DisplayText, path, true);
            }

            var declaration = Declaration;
            var pLCInfo = declaration.PLC;
            // A first compile is only assumed when program information exists.
            bool isFirstCompile = pLCInfo.ProgramInfo != null && (ProgramInformation.GetNextBuildLevel(pLCInfo) == NextBuildLevel.FirstCompile);
            foreach (var validMember in validMembers)
            {
                var memberOfId = validMember.MemberID.ToString();
                var valueof = valuePartManager.Data[memberOfId];
                if (!CanHaveValue(validMember, valueof) || (declaration.GetError(validMember.MemberID, MemberProperty.Value) == null && !IsValidValue(validMember, valueof) && !isFirstCompile))
                {
                    Logger.LogInvalidDataAtMember("value", valueof.DisplayText, memberOfId, true);
                    if (Repair)
                    {
                        valuePartManager.RemovePath(memberOfId);
                    }
                }
            }
        }

        /// <summary>
        /// Values other than literals pass. The literal text is parsed for the member's operand
        /// type; a parse that yields nothing fails, otherwise the constant syntax check decides
        /// using the member's maximum string length.
        /// </summary>
        private bool IsValidValue(IMember member, Value value)
        {
            if (!(value is LiteralValue))
            {
                return true;
            }
            var typeData = member.TypeData;
            var initInfo = ValueUtilities.InitValue(ValueParser, value.GetStringValue(), typeData.OperandType);
            if (initInfo == null)
            {
                return false;
            }
            ErrorInfo errorFromConstantCheck;
            return SyntaxCheck.CheckConstant(0, initInfo, typeData.OperandType, typeData.MaxStringLength, out errorFromConstantCheck);
        }

        /// <summary>
        /// Comment-section members never hold values; bulk values need CanHaveBulkValue, all other
        /// values defer to the member itself.
        /// </summary>
        private bool CanHaveValue(IMember member, Value value)
        {
            if (member.Section == Section.Comment)
            {
                return false;
            }
            if (value.IsBulkValue)
            {
                return CanHaveBulkValue(member);
            }
            return member.CanHaveValue();
        }

        /// <summary>
        /// Members whose type can change accept bulk values. Otherwise only language library blocks
        /// and master data accept them, never in the Static section, and only for array types that
        /// support bulk values.
        /// </summary>
        private bool CanHaveBulkValue(IMember member)
        {
            if (member.IsChangeable(MemberProperty.Type))
            {
                return true;
            }
            if (TypeCategory != Category.LanguageLibraryBlock && TypeCategory != Category.MasterData)
            {
                return false;
            }
            if (member.Section == Section.Static)
            {
                return false;
            }
            var typeData = member.TypeData;
            return typeData.IsArray && typeData.SupportsBulkValues();
        }

        /// <summary>
        /// PositionMapping must be set exactly when the values part holds constant values, in both
        /// make data and root version data; non-instance DBs also require ConstantKinds exactly
        /// when structural constants or named value type instances exist.
        /// </summary>
        private void CheckConstantSpecificInterfaceStates()
        {
            ValuesExtensionPart valuesDataPart = Declaration.ValueAccess.GetPart(false);
            var hasValueConstants = (valuesDataPart?.GetConstantValues().Count ?? 0) != 0;
            CheckMakeDataState(InterfaceState.PositionMapping, hasValueConstants);
            CheckInterfaceVersionState(InterfaceState.PositionMapping, hasValueConstants);

            if (Declaration.IsInstanceDB)
            {
                return;
            }

            IStructuralConstantManager structuralConstantManager = Declaration.StorageManager.StructuralConstantManager;
            INamedValueTypeManager namedValueTypeManager = Declaration.StorageManager.NamedValueTypeManager;
            bool hasStructConstOrSymInit = (structuralConstantManager.HasConstants || namedValueTypeManager.NamedValueTypeInstances.Count > 0);
            CheckMakeDataState(InterfaceState.ConstantKinds, hasStructConstOrSymInit);
            CheckInterfaceVersionState(InterfaceState.ConstantKinds, hasStructConstOrSymInit);
        }

        /// <summary>
        /// Each constant value is resolved to its ident by RefId; missing idents are logged and
        /// skipped, invalid ones skipped silently. Value content is repaired only during convert.
        /// The constant count is checked afterwards, and a dirty values part is flushed so repairs
        /// are stored.
        /// </summary>
        private void CheckValueConstants()
        {
            ValuesExtensionPart valuesDataPart = Declaration.ValueAccess.GetPart(false);
            if (valuesDataPart == null)
            {
                return;
            }
            var constValues = valuesDataPart.GetConstantValues();
            using (var identManager = Declaration.RegisterIdentManager())
            {
                bool repair = Repair && IsProjectConvertActive;
                var identInfo = new IdentUtility();
                foreach (var kvp in constValues)
                {
                    var path = kvp.Key;
                    var valueConst = kvp.Value;
                    var ident = identManager.Get(valueConst.RefId, false);
                    if (ident == null)
                    {
                        Logger.LogMissingIdent("value at path " + path, valueConst.RefId);
                        continue;
                    }

                    if (identInfo.IsInvalid(ident))
                    {
                        continue;
                    }
                    CheckAndRepairConstantValue(valuesDataPart, path, valueConst, ident, repair);
                }
            }

            CheckRepairConstantCount(constValues, valuesDataPart);

            if (valuesDataPart.IsDirty)
            {
                Declaration.StorageManager.FlushDirtyXmlParts();
            }
        }

        /// <summary>
        /// Repair first marks the part dirty and flushes it, since saving may recompute the stored
        /// count; the message is logged in check mode or when the count still differs. Result is
        /// not changed.
        /// </summary>
        private void CheckRepairConstantCount(
            IDictionary<string, ConstantValue> constValues, ValuesExtensionPart valuePart)
        {
            if (constValues.Count == valuePart.ConstantCount)
            {
                return;
            }

            if (Repair)
            {
                valuePart.SetDirty(true);
                Declaration.StorageManager.FlushDirtyXmlParts();
                if (constValues.Count == valuePart.ConstantCount) // set dirty could have resolved problem.
                {
                    return;
                }
            }

            Logger.LogInvalidConstCount();
        }

        /// <summary>
        /// Texts are compared case-insensitively, and empty on both sides counts as equal;
        /// differing texts can still be binary-equivalent when parsing the stored text gives the
        /// ident's init info. With canRepair, a repair is chosen when a local or global value
        /// points at a global ident of the same unquoted name, or when the texts are not
        /// binary-equivalent, or whenever non-empty texts differ.
        /// </summary>
        private void CheckAndRepairConstantValue(ValuesExtensionPart valuePart, string valuePath, ConstantValue value, IIdent ident, bool canRepair)
        {
            var valueStr = value.GetStringValue();
            var isValueNullOrEmpty = valueStr.IsNullOrEmpty();
            var scope = ConstantValue.GetScope(ident);
            var identValue = ident.GetValue();
            var isValuesSame = isValueNullOrEmpty == identValue.IsNullOrEmpty();
            var isBinaryEquivalent = isValuesSame;
            if (isBinaryEquivalent && !isValueNullOrEmpty)
            {
                // For example a stored "ABC" and an ident value "abc" are the same, so no value
                // message is logged.
                isValuesSame = valueStr.Equals(identValue, StringComparison.OrdinalIgnoreCase);
                isBinaryEquivalent = isValuesSame || HasSameBinaryValue(ident, valueStr);
            }
            bool shouldRepair = false;
            if (canRepair)
            {
                shouldRepair = ((value.Scope == Scope.Local || value.Scope == Scope.Global) && (scope == Scope.Global) && (ident.Name.Equals(value.DisplayText.Trim('"'))));//scope=='Global' avoids repair of syntax related variables.
                shouldRepair |= (!isBinaryEquivalent || (!isValueNullOrEmpty && !isValuesSame));//Repairing ident-value in dbsource violates securitydesk in HW configuration flow.
            }

            // Named values are displayed fully qualified, all others with the ident's own display
            // text.
            string realDisplay = value.ConstantKind == ConstantKind.NamedValue
                ? ((IIdentDisplay)ident).GetFullyQualifiedName(true)
                : ident.GetDisplay();
            // A local value pointing at a non-local ident is accepted: a global ident's display
            // loses its double quotes, any other loses a leading '#'. Every other scope difference
            // is logged.
            if (value.Scope == Scope.Local && scope != Scope.Local)
            {
                if (scope == Scope.Global)
                {
                    realDisplay = realDisplay.RemoveDoubleQuotes();
                }
                else if (realDisplay.StartsWith("\u0023"))
                {
                    realDisplay = realDisplay.Substring(1);
                }
            }
            else if (value.Scope != scope)
            {
                Logger.LogValueInconsistentWithIdent("Scope",
                                         valuePath,
                                         value.RefId,
                                         value.Scope,
                                         scope,
                                         shouldRepair, false);
            }
            //Following code must comes after scope check/repair in order to avoid sequence issues in docservice.
            CheckAndRepairDisplayAttributeOfValue(valuePart, valuePath, value, canRepair, realDisplay, identValue);

            // Binary-equivalent differences are still logged, with the equivalence passed along to
            // the message.
            if (!isValueNullOrEmpty && !isValuesSame)
            {
                Logger.LogValueInconsistentWithIdent("Value",
                                         valuePath,
                                         value.RefId,
                                         valueStr,
                                         identValue,
                                         shouldRepair,
                                         isBinaryEquivalent);
            }

            // The value is rewritten from the ident only after the display check, which may
            // already have replaced it.
            if (shouldRepair)
            {
                valuePart.UpdateValueFromIdent(valuePath, ident);
            }
            CheckAndRepairValueXRefLocations(valuePath, value, ident, canRepair); // checkrepair must be done after usage repair (ident.Usages.Add) otherwise it breaks
        }

        /// <summary>
        /// Equal display texts need nothing. For master data a difference explained only by
        /// namespace settings is not reported. Otherwise the difference is logged and, with
        /// canRepair, the value is replaced by a copy carrying the new display and the ident's
        /// value while keeping RefId, UID, scope, change count and kind.
        /// </summary>
        private void CheckAndRepairDisplayAttributeOfValue(ValuesExtensionPart valuePart, string valuePath, ConstantValue value, bool canRepair, string display, string identValue)
        {
            if (value.DisplayText == display)
            {
                return;
            }

            if(InternalUtilities.GetTypeCategory(Declaration.CoreObject, true) == Category.MasterData)
            {
               bool invalidNamespace = CheckIfNamespaceIsInconsistent(value, display);
               if(invalidNamespace)
               {
                   return;//Error can be avoided and change will be stored only if value is repaired.
               }
            }
           
            Logger.LogValueInconsistentWithIdent("Display",
                                         valuePath,
                                         value.RefId,
                                         value.DisplayText,
                                         display,
                                         canRepair, false);
            if (canRepair)
            {
                var newValue = new ConstantValue(value.RefId, value.UID, display, identValue,
                    value.Scope, (uint)value.ChangeCount, value.ConstantKind);
                Value temp;
                valuePart.SetValue(valuePath, newValue, out temp);
            }
        }

        /// <summary>
        /// The ident must hold a cross-reference location with the value's UID. A missing one is
        /// logged and, when Repair is set, added with read access; an existing one must have read
        /// access, and canRepair decides whether its access kind is corrected.
        /// </summary>
        private void CheckAndRepairValueXRefLocations(string valuePath, ConstantValue value, IIdent ident, bool canRepair)
        {
            CrossRefLocation location = ident.GetXRefLocation(value.UID);
            // A location whose UId differs from the value's UID is treated as not found.
            if (location.UId != value.UID)
            {
                Logger.LogMissingXRefLocation("value", value.RefId, value.UID,
                                              valuePath, true);
                if (Repair)
                {
                    var crossRefLocation = new CrossRefLocation(CrossRefAccessKind.ReadAccess, 0,
                                                                string.Empty, 0, 0, value.UID, false);
                    ident.AddLocation(crossRefLocation);
                }

                return;
            }

            if (location.AccessKind != CrossRefAccessKind.ReadAccess)
            {
                Logger.LogWrongXRefAccessKind("value", value.RefId,
                                              value.UID, valuePath, canRepair);
                if (canRepair)
                {
                    location.AccessKind = CrossRefAccessKind.ReadAccess;
                    ident.UpdateLocation(location);
                }
            }
        }

        /// <summary>
        /// Parses the stored text with the ident's constant type through the declaration's syntax
        /// check and compares the result with the ident's own init info; a failed parse or no
        /// result counts as different.
        /// </summary>
        private bool HasSameBinaryValue(IIdent ident, string storedValue)
        {
            IInitInfo identInit;
            return ValueUtilities.GetSyntaxCheck(Declaration).InitValue(storedValue, ident.GetConstantType(), out identInit, false) &&
                   identInit != null && identInit.Equals(ident.GetInitInfo()); 
        }

        /// <summary>
        /// Dangling paths are logged once per distinct path for each structural constant used
        /// there; distinct valid members are then checked individually.
        /// </summary>
        private void CheckStructuralConstants(StructuralConstantManager structuralConstantManager, List<IMember> validMembers, List<string> invalidPaths)
        {
            foreach (var path in invalidPaths.Distinct())
            {
                foreach (var structuralConstant in structuralConstantManager.GetConstUsages(path))
                {
                    Logger.LogMemberNotAvailable("structural constant usage", structuralConstant.Key, path, false);
                }
            }

            foreach (var member in validMembers.Distinct())
            {
                CheckIfValid(structuralConstantManager, member);
            }
        }

        /// <summary>
        /// Every constant-valued array bound and string length of the member must have a recorded
        /// usage at the matching index. Found usages are removed, so leftovers are logged as not
        /// used anymore. Static dimensions use index 2k for the lower and 2k+1 for the upper bound,
        /// dynamic dimensions consume no index, and string length uses 20; for ARRAY[1..N, 0..M] N
        /// is expected at 1 and M at 3.
        /// </summary>
        private void CheckIfValid(StructuralConstantManager structuralConstantManager, IMember member)
        {
            var usagePath = member.MemberID.ToString();

            var notUsedAnymore = GetConstUsagesAtMember(structuralConstantManager, usagePath);
            var td = (ITypeDataPrivate)member.TypeData;

            // Without valid type data the bounds cannot be read, so recorded usages are neither
            // confirmed nor reported.
            if (!td.IsValid)
            {
                return; // can not detect structural constants
            }

            var dims = td.GetArrayDimensions();
            if (dims != null)
            {
                var idx = 0;
                foreach (Dimension dim in dims)
                {
                    if (dim.IsDynamic)
                    {
                        continue;
                    }
                    CheckBoundary(usagePath, dim.Lower as ConstantBoundary, idx++, ref notUsedAnymore);
                    CheckBoundary(usagePath, dim.Upper as ConstantBoundary, idx++, ref notUsedAnymore);
                }
            }
            CheckBoundary(usagePath, td.StringLength as ConstantBoundary, 20, ref notUsedAnymore);

            foreach (var constUsage in notUsedAnymore)
            {
                Logger.LogInvalidDataAtMember("structural constant usage", usagePath + ":" + constUsage.Key, usagePath, false);
            }
        }

        /// <summary>
        /// Collects, sorted by index, the structural constants used at one member. A usage path is
        /// the member path, one separator character, then an integer index; usages that do not fit
        /// get an empty path and match no member. Two usages with the same index at one member make
        /// SortedList.Add throw.
        /// </summary>
        private IDictionary<int, IStructuralConstant> GetConstUsagesAtMember(
            IStructuralConstantManager structuralConstantManager, string usagePath)
        {
            var constsUsages = new SortedList<int, IStructuralConstant>();
            if (!structuralConstantManager.HasConstants)
            {
                return constsUsages;
            }

            foreach (var structuralConstant in structuralConstantManager.Constants)
            {
                foreach (var usage in structuralConstant.Usages)
                {
                    var index = -1;
                    var path = structuralConstantManager.GetMemberPath(usage.Path);
                    if (path.IsNullOrEmpty() || !int.TryParse(usage.Path.Substring(path.Length + 1), out index))
                    {
                        // not an array declaration, ignore
                        path = string.Empty;
                    }
                    if (path != usagePath)
                    {
                        continue;
                    }
                    constsUsages.Add(index, structuralConstant);
                }
            }
            return constsUsages;
        }

        /// <summary>
        /// A null boundary means a literal or absent bound, which needs no usage; a missing usage
        /// is logged but nothing is repaired.
        /// </summary>
        private void CheckBoundary(string memberPath, ConstantBoundary boundary, int index, ref IDictionary<int, IStructuralConstant> usages)
        {
            if (boundary == null)
            {
                return;
            }
            if (usages.ContainsKey(index))
            {
                usages.Remove(index);
            }
            else
            {
                Logger.LogMissingStructConstUsage(index.ToString(), memberPath);
            }
        }

        /// <summary>
        /// Dangling comment paths are only logged, with the text for the current culture.
        /// </summary>
        private void CheckComments(CommentPartManager addOnDataContainer, List<string> invalidPaths)
        {
            foreach (var path in invalidPaths)
            {
                var comment = addOnDataContainer.Data[path];
                Logger.LogMemberNotAvailable("Comment", comment.Comment[System.Globalization.CultureInfo.CurrentCulture], path, true);
            }
        }

        /// <summary>
        /// Dangling paths log each attribute name. For valid members, any attribute the member's
        /// user attribute service does not support is logged and, in repair mode, the member's
        /// whole entry is removed.
        /// </summary>
        private void CheckUserDefinedAttributes(UDAPartManager addOnDataContainer, List<IMember> validMembers, List<string> invalidPaths)
        {
            foreach (var path in invalidPaths)
            {
                var uda = addOnDataContainer.Data[path];
                foreach (var attribute in uda.Properties)
                {
                    Logger.LogMemberNotAvailable("UDA", attribute.Key, path, true);
                }
            }

            foreach (var validMember in validMembers)
            {
                var uaService = validMember.GetService<IUserAttributeService>();
                var memberOfId = validMember.MemberID.ToString();
                var uda = addOnDataContainer.Data[memberOfId];
                foreach (var attribute in uda.Properties)
                {
                    if (!uaService.IsAttributeSupported(attribute.Key))
                    {
                        Logger.LogInvalidDataAtMember("UDA", attribute.Key, memberOfId, true);
                        if (Repair)
                        {
                            addOnDataContainer.RemovePath(memberOfId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skipped for technological, runtime-created objects and organization blocks; otherwise
        /// checks the parameter section lines of the storage root, in repair mode when Repair is
        /// set.
        /// </summary>
        private void ValidateLIDs()
        {
            if (TypeCategory == Category.TechnologicalObject || TypeCategory == Category.RuntimeCreatedObject)
            {
                return; // no lids exist for these blocks
            }

            if (Declaration.BlockTypeFamily == BlockTypeFamily.OrganizationBlock)
            {
                return; // no lids exist for these blocks
            }

            ValidateLIDs(StorageRootPart, Utilities.EnumerateParamSectionLines(Declaration, true), Repair, Logger);
        }

        /// <summary>
        /// Applies only to ordinary PLCs, non-instance DBs, blocks not being renamed and up-to-date
        /// builds. When none of the three mapping states and no compile error is set, convert only
        /// clears them in the root version data. Otherwise each mapping state is expected clear
        /// when no error exists for its property: Type for structural position, Name for name,
        /// Value for canonical offsets.
        /// </summary>
        private void CheckNeededFlagsInCompiledBlocks()
        {
            if (Declaration.PLC.Environment != TargetEnvironment.OrdinaryPLC)
            {
                return; // loadable blocks have no information about generated meta information (CRD), because all structuralinformation is created during first compile
            }

            if (Declaration.IsInstanceDB)
            {
                return; // never take IDB into account, because IDB has meta informations but block does not.
            }

            if (CheckObject.HasMakeLevel(MakeLevel.Rename) || !Declaration.BlockLogicObject.BuildInfo.IsUpToDate)
            {
                return;
            }

            if (!Declaration.Has(InterfaceState.NewMappingByStructuralPosition | InterfaceState.NewMappingByName | InterfaceState.NewMappingByCanonicalOffsets)
                && !Declaration.Has(InterfaceState.CompileError))
            {
                if (IsProjectConvertActive) // remove flags in released blocks, which were compiled with earlier compiler version (ST 6.4 SP7)
                {
                    CheckInterfaceVersionState(InterfaceState.NewMappingByStructuralPosition, false);
                    CheckInterfaceVersionState(InterfaceState.NewMappingByName, false);
                    CheckInterfaceVersionState(InterfaceState.NewMappingByCanonicalOffsets, false);
                }
                return;
            }

            CheckInterfaceState(MemberProperty.Type, InterfaceState.NewMappingByStructuralPosition);
            CheckInterfaceState(MemberProperty.Name, InterfaceState.NewMappingByName);
            CheckInterfaceState(MemberProperty.Value, InterfaceState.NewMappingByCanonicalOffsets);
        }

        /// <summary>
        /// A state is expected clear only when the declaration has no error of that property and no
        /// compile error; otherwise nothing is checked.
        /// </summary>
        private void CheckInterfaceState(MemberProperty property, InterfaceState state)
        {
            if (Declaration.GetErrors(property).Count == 0 && !Declaration.Has(InterfaceState.CompileError))
            {
                CheckMakeDataState(state, false);
                CheckInterfaceVersionState(state, false);
            }
        }

        /// <summary>
        /// Compares the block's make data state with the expectation; repair goes through
        /// Declaration.Set, check mode fails the run.
        /// </summary>
        private void CheckMakeDataState(InterfaceState state, bool isSet)
        {
            var makeData = CheckObject.GetAttributeSet<IMakeData>();
            if (makeData.InterfaceState.HasAny(state) != isSet)
            {
                Logger.LogInvalidInterfaceState(state, isSet);
                if (Repair)
                {
                    Declaration.Set(state, isSet);
                }
                else
                {
                    Result = false;
                }
            }
        }

        /// <summary>
        /// Compares the root version data state of the real root object; without a root object
        /// nothing is checked.
        /// </summary>
        private void CheckInterfaceVersionState(InterfaceState state, bool isSet)
        {
            var root = StorageManager.RealRootObject;
            if (root == null)
            {
                return;
            }

            var versionData = root.GetAttributeSet<IInterfaceVersionData>();
            if (versionData.State.HasAny(state) != isSet)
            {
                Logger.LogInvalidInterfaceState(state, isSet);
                if (Repair)
                {
                    if (isSet)
                    {
                        versionData.State |= state;
                    }
                    else
                    {
                        versionData.State &= ~state;
                    }
                }
                else
                {
                    Result = false;
                }
            }
        }

        /// <summary>
        /// True when the declaration and its root part disagree about having a namespace and both
        /// display texts are equal after removing double quotes and leading '_' or '.' characters;
        /// for example "_A.B" and "A.B" are equal.
        /// </summary>
        private bool CheckIfNamespaceIsInconsistent(ConstantValue value, string display)
        {
            char[] trimStartChars = new[] { '_', '.' };
            var decl = (INamespaceInfo)Declaration;
            var root = (INamespaceInfo)Declaration.RootPart;

            var hasNsInDecl = decl.HasNamespace;
            var hasNsInRoot = root.HasNamespace;
            var valueDisplayText = value.DisplayText.Trim('"').TrimStart(trimStartChars);
            var valueDisplay = display.Trim('"').TrimStart(trimStartChars);
            return (hasNsInDecl != hasNsInRoot) && valueDisplayText.Equals(valueDisplay);
        }

        /// <summary>
        /// Skipped when both the declaration and the core object are instance DBs. The summary
        /// steps run in this order so that externals dropped by
        /// RemoveMissingExternalsWithoutSubParts are removed from the managers by
        /// RemoveUnreferencedExternals, and so validation sees the externals created just before.
        /// </summary>
        private void CheckExternalsAndReferences()
        {
            if (Declaration.IsInstanceDB && CheckObject.IsInstanceDB())
            {
                return; // DBs do not have external information
            }

            var externalsSummary = new ExternalsSummary(this);
            externalsSummary.CollectExternals();
            externalsSummary.RemoveMissingExternalsWithoutSubParts();
            externalsSummary.RemoveUnreferencedExternals();
            externalsSummary.CreateMissingExternals();
            externalsSummary.FixWrongTypeNames();
            externalsSummary.ValidateExternals();
            externalsSummary.CheckMultiFbCount();
            externalsSummary.FixWrongRids();
            // Externals created during convert require the block to be recompiled, so it is marked
            // for compile.
            if (externalsSummary.BlockMustBeCompiled && IsProjectConvertActive)
            {
                CheckObject.SetMakeLevel(MakeLevel.CompileInterface | MakeLevel.NotCompilable, true);
            }

            ValidateExternalTypeLinks();
            CheckRepairInvalidExternalTypeInstances();
        }

        /// <summary>
        /// Skipped during convert. Repair mode repairs without touching Result; check mode fails
        /// when any invalid type is found.
        /// </summary>
        private void CheckRepairInvalidExternalTypeInstances()
        {
            if (IsProjectConvertActive)
            {
                return;
            }
            var checkExternalTypeInstances =
                new CheckRepairExternalTypeInstances(CheckRepairExternalTypeInstancesServiceProvider.Instance);

            if (Repair)
            {
                checkExternalTypeInstances.Repair(Declaration, Logger);
            }
            else
            {
                var invalidTypes = checkExternalTypeInstances.Check(Declaration, Logger);
                Result &= invalidTypes.Count == 0;
            }
        }

        /// <summary>
        /// For roots not from the system library: every external root from the system library whose
        /// first library-block link has no target is relinked to the root of the same name in the
        /// related container, when one exists.
        /// </summary>
        private static void CheckSystemLibraryDependencies(ICoreObject root)
        {
            if (InterfaceModelHelper.IsRootFromSysLib(root)) // symbols can not be imported from syslib variants against non syslib variants (definition of CRC)
            {
                return;
            }

            foreach (var external in InterfaceModelHelper.EnumerateAllExternals(root))
            {
                if (!InterfaceModelHelper.IsRootFromSysLib(external))
                {
                    continue;
                }

                var sysLibRoot = external.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks);
                if (sysLibRoot?.GetTarget() != null)
                {
                    continue; // type of symbols is config-copy or syslib instance (links target)
                }

                var correctSysLibExternal = FindRelatedSyslibRoot(external);
                if (correctSysLibExternal != null)
                {
                    RepairModelHelper.RelinkSystemLibraryRoot(external, correctSysLibExternal);
                    continue;
                }
            }
        }

        /// <summary>
        /// Looks in the related container for an interface part whose name equals the external
        /// root's name; returns null when there is no related container or no match.
        /// </summary>
        private static ICoreObject FindRelatedSyslibRoot(ICoreObject externalRoot)
        {
            var relatedPartContainer = GetRelatedPartContainer(externalRoot.GetParent());
            if (relatedPartContainer == null)
            {
                return null;
            }

            var externalRootName = externalRoot.GetName();
            foreach (ICoreObject relatedPartRoot in relatedPartContainer.GetLinkedObjects(BlockInterfaceContainerBase.InterfaceParts))
            {
                if (relatedPartRoot.GetName() == externalRootName)
                {
                    return relatedPartRoot;
                }
            }
            return null;
        }

        /// <summary>
        /// A container named with the "removed " prefix maps to the sibling whose name is the rest,
        /// for example "removed Lib" to "Lib"; other names give null.
        /// </summary>
        private static ICoreObject GetRelatedPartContainer(ICoreObject container)
        {
            const string Prefix = "removed ";
            var name = container.GetName();
            if (!name.StartsWith(Prefix))
            {
                return null;
            }

            name = name.Replace(Prefix, null);
            var parent = container.GetParent();
            foreach (ICoreObject candidate in parent.GetLinkedObjects(CoreObject.Children))
            {
                if (candidate.GetName() == name)
                {
                    return candidate;
                }
            }

            return null;
        }

        /// <summary>
        /// For instance externals without a library reference and with a sub-part, the sub-part
        /// must be constant. Those below this block's target also get their root names checked and
        /// must be linked to a block; repair links them to the used-by block or to a created link
        /// target, typed as data type for UDT contexts and as FB otherwise.
        /// </summary>
        private void ValidateExternalTypeLinks()
        {
            var rootData = StorageRootPart.PartCoreObject.GetTarget();
            if (rootData == null)
            {
                return; // no root, no instances.
            }

            var externals = ExternalTypeInstanceManager.ExternalTypes;
            foreach (var external in externals)
            {
                if (external.LibRef != null) // type library DB is owner of external blocks
                {
                    continue;
                }

                var externalSubPart = external.GetSubPart(false)?.PartCoreObject;
                if (externalSubPart == null)
                {
                    continue;
                }

                var coreAttributes = externalSubPart.GetCoreAttributes();
                if (!coreAttributes.IsConstant)
                {
                    Logger.LogRootNameError(externalSubPart, "IsConstant", "IsConstant of external part", false);

                    if (Repair)
                    {
                        coreAttributes.IsConstant = true;
                    }
                }

                if (externalSubPart.GetTarget() != rootData)
                {
                    continue; // not our business
                }

                ValidateExternalRootName(external, externalSubPart);

                if (externalSubPart.GetLinkedBlock() == null)
                {   // external-block must be linked (otherwise track changes/model does not know relation to block)
                    if (Repair)
                    {
                        var externalBlock = externalSubPart.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) ??
                                            InterfaceModelHelper.FindOrCreateLinkTarget(rootData, external.Name,
                                                InterfaceModelHelper.IsBlockType(InterfaceModelHelper.GetRootContext(externalSubPart), InterfaceContext.Udt) ? BlockClass.DataType : BlockClass.FuncBlk);

                        externalBlock.AddLink(BlockInterfaceBaseData.BlockToVersionElements, externalSubPart);
                    }

                    Logger.LogMissingExternalTypeLink(externalSubPart, Repair);
                }
            }
        }

        /// <summary>
        /// Two name checks. The current root of the external's block must not start with "zBIVE:";
        /// the external root's name, from its second character on, must start with "BIVE:". Repair
        /// replaces everything up to the first colon with "_BIVE:", for example "zBIVE:Motor/..."
        /// becomes "_BIVE:Motor/...".
        /// </summary>
        private void ValidateExternalRootName(IExternalType external, ICoreObject externalRoot)
        {
            // check for external name of current interface
            string currentRootName = GetCurrentRootName(external, out var currentRootOfExternalType);
            if (currentRootName != null) // null if block does not exist
            {
                if (CheckIfCurrentInterfaceHasAnInValidPrefix(currentRootName))
                {
                    if (Repair)
                    {
                        RepairRootName(ref currentRootName, "_BIVE:", out string reason);

                        var coreAttributes = currentRootOfExternalType.GetCoreAttributes();
                        coreAttributes.Name = currentRootName;

                        Logger.LogRootNameError(externalRoot, reason, "invalid prefix of external part", false);
                    }
                    else
                    {
                        Logger.LogRootNameError(externalRoot, "invalid prefix of external part", null, true);
                    }
                }
            }

            // SRBBRSAO-59837 (model uses last colon to identify prefix)
            var coreAttr = externalRoot.GetCoreAttributes();
            var rootName = coreAttr.Name;
            // For example "xBIVE:Motor/..." passes because the text after the first character
            // begins with "BIVE:".
            if (!rootName.Substring(1).StartsWith("BIVE:", StringComparison.Ordinal))
            {
                if (Repair)
                {
                    RepairRootName(ref rootName, "_BIVE:", out var reason);
                    coreAttr.Name = rootName;
                    Logger.LogRootNameError(externalRoot, reason, "invalid prefix of external part", false);
                }
                else
                {
                    Logger.LogRootNameError(externalRoot, "invalid prefix of external part", null, true);
                }
            }
        }

        /// <summary>
        /// Returns null when the external's declaration, its block or its root part is not
        /// available; the out parameter holds the root whenever a name is returned.
        /// </summary>
        private string GetCurrentRootName(IExternalType external, out ICoreObject currentRootOfExternalType)
        {
            currentRootOfExternalType = null;

            var currentExtDecl = ExternalsManagerUtilities.GetExternalDeclaration(external, StorageManager);
            var currentExtBlock = currentExtDecl?.CoreObject;
            if (currentExtBlock == null)
            {
                return null; // block not available.
            }

            currentRootOfExternalType = InterfaceModelHelper.GetRootPart(currentExtBlock);
            if (currentRootOfExternalType == null)
            {
                return null; // root of block not available
            }

            return currentRootOfExternalType.GetName();
        }

        private bool CheckIfCurrentInterfaceHasAnInValidPrefix(string currentRootName)
        {
            // expected prefix is "BIVE:" but "zBIVE:" is found
            // Prefix "zBIVE:" distracts find in ES Observation Window (SRBBRSAO-31677).

            return currentRootName.Substring(0).StartsWith("zBIVE:", StringComparison.Ordinal);
        }

        /// <summary>
        /// Keeps the text after the first colon and prepends the prefix; a name without a colon is
        /// replaced by " &lt;dummy&gt;:" plus a new GUID. newName receives the kept or generated
        /// suffix without the prefix.
        /// </summary>
        private void RepairRootName(ref string rootDataName, string prefix, out string newName)
        {
            const string dummyPrefix = " <dummy>:";
            var length = rootDataName.IndexOf(':') + 1;
            newName = length == 0 ? dummyPrefix + Guid.NewGuid() : rootDataName.Substring(length);
            rootDataName = prefix + newName;
        }

        /// <summary>
        /// Repair only, not for instance DBs. The first external type per sub-part index is kept;
        /// each later one has its usages merged into it and is then removed, and the manager is
        /// marked dirty.
        /// </summary>
        private void FixSubPartIndicesOfExternals()
        {
            if (!Repair || Declaration.IsInstanceDB)
            {
                return;
            }

            var manager = ExternalTypeInstanceManager;

            var uniqueExternals = new PEDictionary<int, IExternalType>(4);
            var removed = new PEList<IExternalType>();
            foreach (IExternalType et in manager.ExternalTypes)
            {
                IExternalType other;
                // Removal is deferred to after the loop because the manager's collection is being
                // enumerated.
                if (uniqueExternals.TryGetValue((int)et.SubPartIndex, out other)) // duplicated external-types subpartIndex --> merge usages
                {
                    MergeExternalUsages(et, other);
                    removed.Add(et);
                }
                else
                {
                    uniqueExternals.Add((int)et.SubPartIndex, et);
                }
            }

            if (removed.Count == 0)
            {
                return;
            }

            foreach (IExternalType et in removed)
            {
                manager.ExternalTypes.Remove(et);
            }
            ((IExternalTypeManager)manager).SetDirty(true);
        }

        /// <summary>
        /// Usages in no-copy sections are appended, all others inserted at the front, and each is
        /// retargeted to the kept external type.
        /// </summary>
        private static void MergeExternalUsages(IExternalType origEt, IExternalType otherEt)
        {
            foreach (Usage usage in origEt.Usages)
            {
                if (Utilities.InsideNoCopySection(usage.Section))
                {
                    otherEt.Usages.Add(usage);
                }
                else
                {
                    otherEt.Usages.Insert(0, usage);
                }
                usage.ExternalType = otherEt;
            }
        }

        /// <summary>
        /// The missing-root check runs first: a repaired root returns true at once, skipping the
        /// other root checks, and any other non-Ok state returns false. Then the XML start tag,
        /// linked type library root (which may replace rootPart), part kind, root name, root data
        /// and version are checked, followed by the instance DB source root, readable XML and root
        /// context.
        /// </summary>
        private bool ValidateRootPart()
        {
            var checkerRootpart = new CheckRepairMissingRootPart(CheckRepairMissingRootPartServiceProvider.Instance);
            var rootPartSTate = Repair
                                   ? checkerRootpart.Repair(Declaration, Logger, IsProjectConvertActive)
                                   : checkerRootpart.Check(Declaration, Logger);
            if (rootPartSTate != RootPartState.Ok)
            {
                return rootPartSTate == RootPartState.Repaired;
            }

            var rootPart = InterfaceModelHelper.GetRootPart(CheckObject);
            if (!ValidateXmlStartTag(rootPart))
            {
                return false;
            }

            InstantiateTypeLibRootPart(ref rootPart);
            ValidatePartKind(rootPart);
            ValidateRootName(rootPart);
            ValidateRootData(rootPart);
            ValidateRootVersion(rootPart);
            if (!ValidateInstanceDbSourceRoot())
            {
                return false;
            }
            if (!ValidateRootPartXml())
            {
                return false;
            }

            return CheckRootContext(Declaration, TypeCategory, Logger, Repair);
        }

        /// <summary>
        /// Non-instance DBs and instance DBs without a source block pass. A source root with FC
        /// context fails. A source root that is neither IDB context nor linked, but has a target,
        /// fails unless repair links it to the source block. During convert TRef sources pass, a
        /// differing interface timestamp marks the instance DB for an interface make, and
        /// IDB-context roots matching the source block's library data and structure time are
        /// replaced by the source block's root.
        /// </summary>
        private bool ValidateInstanceDbSourceRoot()
        {
            if (!Declaration.IsInstanceDB)
            {
                return true;
            }

            // check if source block is well connected (across copy versions)
            var sourceBlock = CheckObject.GetSourceBlockOfIDB();
            if (sourceBlock == null)
            {
                return true; // no source block
            }

            var sourceRootof1200Db = InterfaceModelHelper.GetUserRootPart(CheckObject);
            var sourceRoot = sourceRootof1200Db.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts);
            if (sourceRoot != null)
            {
                var rootData = sourceRoot.GetRootData();
                if (rootData.Context.HasFlag(InterfaceContext.Fc))
                {
                    Logger.LogInstanceDBLinkedToFC(CheckObject);
                    return false;
                }

                var isIdbContext = rootData.Context.HasFlag(InterfaceContext.Idb);
                var linkedBlock = InterfaceModelHelper.GetLinkedBlock(sourceRoot, CheckObject.GetTarget());
                if (!isIdbContext && linkedBlock == null && sourceRoot.GetTarget() != null)
                {
                    Logger.LogSourceRootOfIDBNotLinkedToBlock(CheckObject);
                    if (Repair)
                    {
                        sourceRoot.AddLink(InterfaceVersionRootData.VersionElementToBlock, sourceBlock);
                        return true;
                    }
                    return false;
                }

                // Outside this case, a source root that is not the current root of its user block
                // is accepted as is.
                if (!(IsProjectConvertActive && isIdbContext) && !InterfaceModelHelper.IsCurrentRootOfUserBlock(sourceRoot))
                {
                    return true;
                }

                if (linkedBlock == sourceBlock)
                {
                    return true;
                }

                if (linkedBlock == null && sourceRoot.GetTarget() == null)
                {
                    return true;
                }

                if (IsProjectConvertActive)
                {
                    if (sourceBlock.IsTRef)
                    {
                        return true;
                    }

                    if (sourceBlock.GetAttributeSet<ITimestampData>().InterfaceModified != rootData.InterfaceModified)
                    {
                        Declaration.BlockLogicObject.CurrentChangeState = ChangeState.InterfaceModified;
                        CheckObject.SetMakeInterface(true);
                        return true;
                    }

                    if (isIdbContext)
                    {
                        var sourceBlockRoot = InterfaceModelHelper.GetRootPart(sourceBlock);
                        var sourceRootLibData = sourceRoot.GetAttributeSet<IInterfaceLibraryData>();
                        var sourceBlockRootLibData = sourceBlockRoot.GetAttributeSet<IInterfaceLibraryData>();
                        if (sourceRootLibData.PartTypeId == sourceBlockRootLibData.PartTypeId
                            && sourceRootLibData.VersionId == sourceBlockRootLibData.VersionId
                            && rootData.StructureModified == InterfaceModelHelper.GetRootData(sourceBlockRoot).StructureModified)
                        {
                            sourceRootof1200Db.SetPartAt(0, sourceBlockRoot, true);
                            return true;
                        }
                    }
                }

                // A wrong link is only reported; the method still returns true.
                if (linkedBlock == null || !NeedsToBeCompiled(CheckObject))
                {
                    Logger.LogInstanceDBSourceRootLinksToWrongBlock(sourceRoot, linkedBlock, sourceBlock);
                }
                return true;
            }

            // Without a source root, convert builds one for language library blocks: a new
            // constant root linked to the source block with an empty payload structure, placed as
            // part 0 of the user root, while the instance DB's own root payload is cleared and its
            // comments deleted.
            if (IsProjectConvertActive && TypeCategory == Category.LanguageLibraryBlock)
            {
                // SRBBRSAO-73846: IDB from column is only linked to sourcetype
                var instanceRootKind = sourceBlock.IsCodeBlockData() ? InterfacePartKind.CalParams : InterfacePartKind.IdbDataBlockData;
                sourceRoot = XmlPartFactory.Instance.CreateRoot(StorageManager, instanceRootKind, false);
                sourceRoot.AddLink(InterfaceVersionRootData.VersionElementToBlock, sourceBlock);

                var coreAttributes = sourceRoot.GetCoreAttributes();
                coreAttributes.IsConstant = true;
                coreAttributes.Name = "?" + coreAttributes.Name; // SRBBRSAO-95757 (name without guid in translations container)

                // Code-block sources get a root with section members Input, Output, InOut, Static,
                // Temp and Constant at sub-part indexes 0 to 5; data block sources get an empty
                // root.
                var userRootXml = instanceRootKind == InterfacePartKind.CalParams
                    ? "<Root><Member ID='2' Name='Input' SubPartIndex='0'/><Member ID='3' Name='Output' SubPartIndex='1'/><Member ID='4' Name='InOut' SubPartIndex='2'/><Member ID='5' Name='Static' SubPartIndex='3'/><Member ID='6' Name='Temp' SubPartIndex='4'/><Member ID='8' Name='Constant' SubPartIndex='5'/></Root>"
                    : "<Root/>";
                sourceRoot.SavePayload(userRootXml);
                sourceRootof1200Db.SetPartAt(0, sourceRoot, false);
                sourceRootof1200Db.SavePayload(new CoreXmlBlob()); // Save empty RootPart of IDB
                var oldComments = CheckObject.GetLinkedObject(BlockInterfaceBaseData.InterfaceComments);
                oldComments?.Delete(); // IDB must have no comments. otherwise compile fails.
                StorageManager.UpdateTimeStamps(Timestamps.PlcModified | Timestamps.OfflineGenerated | Timestamps.Generated | Timestamps.CodeModified | Timestamps.Compiled); // consumed to avoid states and to avoid zero timestamps
                return true;
            }

            // Nothing to do; wait until block is compiled and then we can validate it
            Logger.LogInstanceDBSourceRoot(CheckObject.IsInsideMasterCopies());
            return false;
        }

        /// <summary>
        /// Reads a domain property through the block's classifier service and casts it to bool.
        /// </summary>
        internal static bool IsCodedFailsafeBlockInTypeLibrary(ICoreObject block)
        {
            return (bool)block.GetCommonService<IClassifier>().GetDomainPropertyValue(block, "IsCodedBlockInLibraryContext");
        }

        /// <summary>
        /// Instance DBs must start with "&lt;Values" and all other blocks with "&lt;Root"; an
        /// instance DB with an empty payload also passes.
        /// </summary>
        private bool ValidateXmlStartTag(ICoreObject part)
        {
            var xml = part.GetXmlBlob();
            const string startTagRoot = "<Root";
            if (xml.StartsWith(Declaration.IsInstanceDB ? "<Values" : startTagRoot))
            {
                return true; // xml payload is ok
            }
            if (Declaration.IsInstanceDB && string.IsNullOrEmpty(xml))
            {
                return true; // XAP-213: if DB instance is compiled and and has no start Tag... then it is just old TIA-data.
            }

            Logger.LogInvalidXml(StorageRootPart);
            return false;
        }

        /// <summary>
        /// The expected kind comes from the block type family; an unsupported family is logged and
        /// never repaired, any other mismatch is logged and corrected in repair mode.
        /// </summary>
        private void ValidatePartKind(ICoreObject part)
        {
            var currentPartKind = part.GetPartKind();
            var expectedPartKind = GetExpectedXmlPartKind();
            if (currentPartKind == expectedPartKind)
            {
                return;
            }
            if (expectedPartKind == InterfacePartKind.None)
            {
                Logger.BlockTypeNotSupported(Declaration.BlockTypeFamily);
                return;
            }

            Logger.LogSourceXmlPartKind(part, expectedPartKind, Declaration.BlockTypeFamily);
            if (Repair)
            {
                part.GetAttributeSet<IInterfacePartData>().Kind = expectedPartKind;
            }
        }

        private InterfacePartKind GetExpectedXmlPartKind()
        {
            switch (Declaration.BlockTypeFamily)
            {
                case BlockTypeFamily.OrganizationBlock:
                    return InterfacePartKind.CalParams;

                case BlockTypeFamily.FuncBlock:
                    return Declaration.IsInstanceDB ? InterfacePartKind.IdbBlockData : InterfacePartKind.CalParams;

                case BlockTypeFamily.DataType:
                case BlockTypeFamily.LoadableIdb:
                    return InterfacePartKind.CalStructParams;

                case BlockTypeFamily.InstanceDB:
                    return InterfacePartKind.IdbBlockData;

                case BlockTypeFamily.DataBlock:
                    return InterfacePartKind.IdbDataBlockData;

                default:
                    return InterfacePartKind.None;
            }
        }

        /// <summary>
        /// Technological and runtime-created objects pass, as do language library blocks derived
        /// from instruction proxy or library type data. The type library state is checked for all
        /// objects except exact data block data, then symbolic access for instance DBs, UDTs or
        /// FBs; each result is ANDed into the return value.
        /// </summary>
        public static bool CheckRootContext(IDeclaration decl, Category typeCategory, Logger logger, bool repair)
        {
            if (typeCategory == Category.TechnologicalObject || typeCategory == Category.RuntimeCreatedObject)  // no context information exist for ISA objects
            {
                return true;
            }

            var checkObject = decl.CoreObject;
            if (typeCategory == Category.LanguageLibraryBlock && checkObject.GetCoreAttributes().DerivedFrom is ICoreObject derivedFrom && 
                (derivedFrom.IsTypeOf(IECPLInstructionProxyData.FullName) || derivedFrom.IsTypeOf(IECPLLibraryTypeData.FullName))) // proxy attribute may be missing during releasesyslib
            {
                return true;
            }

            bool valid = true;
            if (!checkObject.IsExactTypeOf(DataBlockData.TypeId)) // no Check and repair for DB attribute (details => analysis sw-1049804)
            {
                valid &= CheckTypeLibState(checkObject, logger, repair); // WKWD-910
            }

            if (decl.IsInstanceDB)
            {
                valid &= CheckSymbolicAccessInInstanceDb(decl, logger, repair);
            }
            else if (decl.BlockType == BlockClass.DataType)
            {
                valid &= CheckSymbolicAccessInUdt(decl, logger, repair);
            }
            else if (decl.BlockType == BlockClass.FuncBlk)
            {
                valid &= CheckSymbolicAccessInFb(decl, logger, repair); // context for symbols does not exists in IDB! (must use appropriate block)
            }

            return valid;
        }

        /// <summary>
        /// UDT roots must not carry OnlySymbolicAccess; repair stamps the block timestamps, updates
        /// the root data and clears the flag.
        /// </summary>
        private static bool CheckSymbolicAccessInUdt(IDeclaration decl, Logger logger, bool repair)
        {
            var root = decl.RootPart;
            if (!root.Has(InterfaceContext.OnlySymbolicAccess))
            {
                return true;
            }

            logger.LogSymbolicAccessState(false);
            if (!repair)
            {
                return false;
            }

            var time = DateTimeExtensions.EnhancedUtcNow;
            decl.BlockTimestamps.Set(Timestamps.OfflineGenerated | Timestamps.Generated | Timestamps.Compiled, time);
            UpdateRootPartData(decl, time);
            root.VersionData.SetContext(InterfaceContext.OnlySymbolicAccess, false);
            return true;
        }

        /// <summary>
        /// A missing user root throws. PositionMappingVec2 declarations pass. Otherwise the block's
        /// OnlySymbolicAccess must match the user root context; a mismatch is tolerated for
        /// consistent indirect source roots, or on classic PLCs with the flag set when the source
        /// is missing or also symbolic. Repair sets the context, forces a recompile where needed
        /// and marks referencing blocks for compile.
        /// </summary>
        private static bool CheckSymbolicAccessInInstanceDb(IDeclaration decl, Logger logger, bool repair)
        {
            var decCore = decl.CoreObject;
             var rootOfUserParts = InterfaceModelHelper.GetUserRootPart(decCore);
            if (rootOfUserParts == null)
            {
                throw new BlockInterfaceException($"{decl}: missing IDB RootPart");
            }

            if (decl.Has(InterfaceState.PositionMappingVec2))
            {
                return true;
            }

            var userRootData = InterfaceModelHelper.GetRootData(rootOfUserParts);
            var onlySymbolicAccess = decl.BlockLogicObject.OnlySymbolicAccess;
            if (onlySymbolicAccess == InterfaceModelHelper.Has(userRootData.Context, InterfaceContext.OnlySymbolicAccess))
            {
                return true;
            }

            var idbRootChild = rootOfUserParts.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts);
            var isDirectAssigned = InterfaceModelHelper.IsCurrentRootOfUserBlock(idbRootChild);
            if (!isDirectAssigned && CheckSourceRootDataOfIdb(decl, idbRootChild, userRootData))
            {
                return true;
            }

            if (decl.BlockLogicObject.PLC.IsClassicPLC && InterfaceModelHelper.Has(userRootData.Context, InterfaceContext.OnlySymbolicAccess))
            {
                var generalBlockSourceData = decl.SourceBlockOfIDB?.TryGetAttributeSet<IGeneralBlockSourceData>();
                if (generalBlockSourceData == null || generalBlockSourceData.OnlySymbolicAccess) // Neptune not supported, because IDB has own decl.
                {
                    return true;
                }
            }

            logger.LogSymbolicAccessState(onlySymbolicAccess);

            if (!repair)
            {
                return false;
            }

            userRootData.SetContext(InterfaceContext.OnlySymbolicAccess, onlySymbolicAccess);
            if (decl.BlockLogicObject.CurrentChangeState == ChangeState.Compiled)
            {
                var firstBinaryInfo = decCore.GetFirstLinkedObject(DataBlockData.LoadableBinaries);
                var loadablePlusData = firstBinaryInfo.TryGetAttributeSet<ILoadablePlusDataBlockData>();
                // A recompile is needed when the classic buffer's emptiness disagrees with the
                // flag; for example OnlySymbolicAccess true with a non-empty buffer; the zero
                // Compiled timestamp marks the block as not compiled.
                if (loadablePlusData != null && (loadablePlusData.ClassicBuffer.Length == 0) != onlySymbolicAccess)
                {
                    decl.BlockLogicObject.CurrentChangeState = ChangeState.InterfaceModified;
                    decCore.SetMakeBlock(true);
                    decl.BlockTimestamps.Set(Timestamps.Compiled, default(DateTime)); // empty timestamp needed to mark block as unCompiled; instance must use compiler and treating source as not compiled.
                }
            }

            MarkReferencingBlocksForCompile(decl);
            return true;
        }

        /// <summary>
        /// PositionMappingVec2 declarations pass; otherwise the block's OnlySymbolicAccess must
        /// match the root context, and repair notifies the interface and marks referencing blocks
        /// for compile.
        /// </summary>
        private static bool CheckSymbolicAccessInFb(IDeclaration decl, Logger logger, bool repair)
        {
            if (decl.Has(InterfaceState.PositionMappingVec2))
            {
                return true;
            }

            var root = decl.RootPart;
            var onlySymbolicAccess = decl.BlockLogicObject.OnlySymbolicAccess;
            if (onlySymbolicAccess == root.Has(InterfaceContext.OnlySymbolicAccess))
            {
                return true;
            }

            logger.LogSymbolicAccessState(onlySymbolicAccess);
            if (!repair)
            {
                return false;
            }

            ((IBLBlockInterfaceInternal)decl).NotifySymbolicAccessChanged(); // no flag in root with context information

            MarkReferencingBlocksForCompile(decl);
            return true;
        }

        /// <summary>
        /// Inside a library environment the root's structure and interface times are set, and
        /// instances without a user root get new offline-generated, generated and compiled
        /// timestamps; elsewhere a free version element is requested.
        /// </summary>
        private static void UpdateRootPartData(IDeclaration decl, DateTime now)
        {
            if (decl.CoreObject.IsInsideLibaryEnvironment())
            {
                decl.RootPart.VersionData.StructureModified = now;
                decl.RootPart.VersionData.InterfaceModified = now;

                var externalBlockCopy = decl.CoreObject.GetLinkedObject(CoreObject.VisiblePartInverse);
                if (externalBlockCopy != null) // may be missing for example during convert
                {
                    // inform all instances about interface modification
                    foreach (var block in externalBlockCopy.EnumerateLinkedObjects(CoreObject.IsTypeOf, false))
                    {
                        if (block.GetUserRootPart() == null)
                        {
                            block.GetIECPLObject().TimeStamps.Set(Timestamps.OfflineGenerated | Timestamps.Generated | Timestamps.Compiled, now);
                        }
                    }
                }
            }
            else
            {
                VersionElementWorkflowHandler.Instance.GetFreeVersionElement(decl.StorageManager, null);
            }
        }

        /// <summary>
        /// Every block the cross-reference service reports as using this data block gets the
        /// CompileInterface and NotCompilable make levels.
        /// </summary>
        private static void MarkReferencingBlocksForCompile(IDeclaration decl)
        {
            var xrefManager = decl.WorkingContext.GetCommonService<IIdentManagerProgramXRef>();
            foreach (var call in xrefManager.GetAllBlocksUsingDatablock(decl.CoreObject))
            {
                call.SetMakeLevel(MakeLevel.CompileInterface | MakeLevel.NotCompilable, true);
            }
        }

        /// <summary>
        /// Returns true, meaning the mismatch is accepted, when the source root and the IDB root
        /// agree on OnlySymbolicAccess and either there is no source block or the source block's
        /// root disagrees with the source root.
        /// </summary>
        private static bool CheckSourceRootDataOfIdb(IDeclaration decl, ICoreObject sourceRootOfIdb, IInterfaceVersionData idbRootData)
        {
            var sourceRoundData = InterfaceModelHelper.GetRootData(sourceRootOfIdb);
            if (InterfaceModelHelper.Has(sourceRoundData.Context, InterfaceContext.OnlySymbolicAccess)
                != InterfaceModelHelper.Has(idbRootData.Context, InterfaceContext.OnlySymbolicAccess))
            {
                return false;
            }

            var sourceBlockOfIDB = decl.SourceBlockOfIDB;
            if (sourceBlockOfIDB == null)
            {
                return true;
            }

            var origRootData = InterfaceModelHelper.GetRootData(InterfaceModelHelper.GetRootPart(sourceBlockOfIDB));
            return InterfaceModelHelper.Has(origRootData.Context, InterfaceContext.OnlySymbolicAccess)
                  != InterfaceModelHelper.Has(sourceRoundData.Context, InterfaceContext.OnlySymbolicAccess);
        }

        /// <summary>
        /// Compares the TypeLibrary context flags of the library and user roots with whether the
        /// block belongs to a type library. Objects whose instance-of object is not released pass.
        /// A library root with IDB context passes; a mismatching library root is flagged in repair
        /// when the block belongs to a type library, otherwise the instance is rebuilt and the
        /// method returns true. The user root flag must then match too.
        /// </summary>
        private static bool CheckTypeLibState(ICoreObject checkObject, Logger logger, bool repair)
        {
            var result = true;
            var coreObjectInstance = checkObject.GetLinkedObject(CoreObject.IsInstanceOf);
            if (coreObjectInstance != null && !coreObjectInstance.IsCopyVersionElementInReleasedState())
            {
                return true; // release/work decision is based on job used.
            }

            // A block belongs to a type library when it lies inside one and is not a coded
            // failsafe block there, or when its instance-of object is exactly a copy-version code
            // block or user type.
            var isBlockOfTypeLibrary =
                (checkObject.IsInsideTypeLibrary()
                    && !IsCodedFailsafeBlockInTypeLibrary(checkObject))
                || (coreObjectInstance != null && (coreObjectInstance.IsExactTypeOf(CodeBlockDataByCopyVersionObject.TypeId) || coreObjectInstance.IsExactTypeOf(UserTypeDataByCopyVersionObject.TypeId)));

            var rootPartUser = InterfaceModelHelper.GetUserRootPart(checkObject);
            var rootPartLib = InterfaceModelHelper.GetLibraryRootPart(checkObject);
            if (rootPartLib != null)
            {
                var libRootData = InterfaceModelHelper.GetRootData(rootPartLib);
                if (InterfaceModelHelper.Has(libRootData.Context, InterfaceContext.Idb))
                {   // nothing to check for instance roots
                    return true;
                }

                if (!isBlockOfTypeLibrary || !InterfaceModelHelper.Has(libRootData.Context, InterfaceContext.TypeLibrary))
                {
                    logger.LogTypeLibStateMismatch(rootPartLib);

                    if (repair)
                    {
                        if (isBlockOfTypeLibrary == true)
                        {
                            libRootData.Context |= InterfaceContext.TypeLibrary;    // copy is now in state released
                        }
                        else
                        {
                            RepairInvalidTypeLibraryInstance(checkObject, rootPartUser, rootPartLib);
                            return true;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            if (rootPartUser == null)
            {
                return result;
            }

            var userRootData = InterfaceModelHelper.GetRootData(rootPartUser);
            var userRootStateIsTypeLibrary = InterfaceModelHelper.Has(userRootData.Context, InterfaceContext.TypeLibrary);
            if (userRootStateIsTypeLibrary == isBlockOfTypeLibrary)
            {
                return result;
            }

            logger.LogTypeLibStateMismatch(rootPartUser);

            if (!repair)
            {
                return false;
            }

            userRootData.SetContext(InterfaceContext.TypeLibrary, isBlockOfTypeLibrary);
            return true;
        }

        /// <summary>
        /// Ensures a user root exists, copying the library root to the target when it does not,
        /// clears its TypeLibrary flag, unlinks the library root from the block and, in every using
        /// root below the same target, replaces the library root with the user root.
        /// </summary>
        private static void RepairInvalidTypeLibraryInstance(ICoreObject checkObject, ICoreObject instanceRoot, ICoreObject libRoot)
        {
            var target = checkObject.GetTarget();

            if (instanceRoot == null)
            {
                instanceRoot = ModelHelper.CopyRootPartToTarget(libRoot, target, false);
                checkObject.AddLink(BlockInterfaceBaseData.CurrentInterface, instanceRoot);
            }
            var userRootData = InterfaceModelHelper.GetRootData(instanceRoot);
            userRootData.SetContext(InterfaceContext.TypeLibrary, false); // must remove context information, because otherwise user root part instance won't be changed

            checkObject.RemoveLink(BlockInterfaceBaseData.CurrentLibraryInterface, libRoot);
            var rootPartsOfLibBlocks = libRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions, true);
            foreach (var blockTarget in rootPartsOfLibBlocks)
            {
                if (blockTarget.GetTarget() == target)
                {   // SRBBRSAO-111495 Warning: assumes that linked subparts are x-variants always
                    InterfaceModelHelper.ReplaceSubPart(blockTarget, libRoot, instanceRoot, true);
                }
            }
        }

        /// <summary>
        /// IDB-context roots are skipped. Roots used by versions must be constant. The name is then
        /// checked against the expected block name; a type library root with only an invalid GUID
        /// is logged without repair, any other invalid name is rebuilt in repair mode from the
        /// block and the parsed or newly created GUID.
        /// </summary>
        private void ValidateRootName(ICoreObject rootPart)
        {
            var rootContext = InterfaceModelHelper.GetRootContext(rootPart);
            if (rootContext.Has(InterfaceContext.Idb))
            {
                return; // external IDB does not have a constant name, because syslib variant is used
            }

            // check rootTarget versions
            var isReferencedVersion = rootPart.HasLinks(InterfaceVersionRootData.UsedByVersions);
            var coreAttr = rootPart.GetCoreAttributes();
            var rootPartName = coreAttr.Name;
            if (isReferencedVersion && !coreAttr.IsConstant)
            {
                Logger.LogRootNameError(rootPart, "IsConstant", "IsConstant", false);

                if (Repair)
                {
                    coreAttr.IsConstant = true;
                }
            }

            // check rootDataName for validity
            isReferencedVersion |= coreAttr.IsConstant;
            var checkObject = CheckObject;
            // Inside a type library the parent of the visible-part owner is used as the block
            // whose name is expected.
            var visibleBlock = checkObject.IsInsideTypeLibrary() ? checkObject.GetLinkedObject(CoreObject.VisiblePartInverse) : null;
            if (visibleBlock != null)
            {
                checkObject = visibleBlock.GetParent();
            }
            // ISSUE: SRBBRSAO-32134 (get right visible block for model and do not take userType-parent)
            var expectedBlockName = InterfaceModelHelper.GetBlockNameForVersionElement(checkObject);
            var rootNameState = IsRootNameValid(expectedBlockName, rootPartName, isReferencedVersion, out var guid);
            if (rootNameState == RootNameState.Valid)
            {
                return;
            }

            if (rootNameState == RootNameState.InvalidGuid && rootContext.Has(InterfaceContext.TypeLibrary))
            {
                // type libraries aren't allowed to have other errors than invalid GUIDs.
                Logger.LogRootNameError(rootPart, rootNameState.ToString(), null, true);
                return;
            }

            string newRootName = null;
            if (Repair)
            {
                newRootName = InterfaceModelHelper.MakeVersionElementName(checkObject, isReferencedVersion, guid.ToString());
                coreAttr.Name = newRootName;
            }
            Logger.LogRootNameError(rootPart, rootNameState.ToString(), newRootName, false);
        }

        private enum RootNameState
        {
            Valid, InvalidGuid, InvalidPrefix, InvalidConstantPrefix, InvalidVersion, InvalidName
        }

        /// <summary>
        /// Checks in order: the text after the last '/' must parse as a GUID; "BIVE:" must appear
        /// at index 0 or 1; constants need the one-character prefix; the name between prefix and
        /// last '/' equal to the expected name is valid; a name still containing '/' is an invalid
        /// version; a name over 58 characters is invalid; any other name passes. For example
        /// "xBIVE:Motor/&lt;guid&gt;" with expected "Motor" is Valid.
        /// </summary>
        private static RootNameState IsRootNameValid(string expectedBlockName, string rootName, bool isConstant, out Guid guid)
        {
            const string prefix = "BIVE:";

            int idx = rootName.LastIndexOf('/');
            // On failure a new GUID is returned so a repair can still build a complete name.
            if (idx < 0 || !Guid.TryParse(rootName.Substring(idx + 1), out guid))
            {
                guid = Guid.NewGuid();
                return RootNameState.InvalidGuid;
            }

            int rootPrefixIndex = rootName.IndexOf(prefix, StringComparison.InvariantCulture);
            if (rootPrefixIndex < 0 || rootPrefixIndex > 1)
            {
                return RootNameState.InvalidPrefix; // wrong prefix
            }
            // For example a constant root named "BIVE:Motor/<guid>" has the prefix at index 0 and
            // is rejected.
            if (isConstant && rootPrefixIndex == 0)
            {
                return RootNameState.InvalidConstantPrefix; // root name will be overwritten with constant, if constant but 'x'/'t' version were used during import
            }

            int idxStartBlockName = rootPrefixIndex + prefix.Length;
            var currentBlockName = rootName.Substring(idxStartBlockName, idx - idxStartBlockName);
            if (currentBlockName == expectedBlockName)
            {
                return RootNameState.Valid;
            }

            int idxVersion = currentBlockName.LastIndexOf('/');
            if (idxVersion > 0)
            {
                return RootNameState.InvalidVersion; // referenced version is not read-only
            }
            return currentBlockName.Length > 58 ? RootNameState.InvalidName : RootNameState.Valid;
        }

        /// <summary>
        /// A missing tracking GUID is logged for roots other than instance block data, OBs and
        /// system know-how protected blocks, and repaired from the GUID in the root name or the
        /// library root's GUID. Constant or referenced roots then have their lock state,
        /// timestamps, block name and tracking GUID compared with the block, and repair copies all
        /// block timestamps plus any new name or GUID into the root data.
        /// </summary>
        private void ValidateRootData(ICoreObject rootPart)
        {
            var rootData = InterfaceModelHelper.GetRootData(rootPart);

            if (rootData.TrackingGuid == Guid.Empty && rootPart.GetPartKind() != InterfacePartKind.IdbBlockData
                && Declaration.BlockType != BlockClass.Ob && !SystemKnowHowProtected)
            {
                // OBs + instance DBs may have no tracking guid
                Logger.LogMissingTrackingGuid(rootPart);

                if (Repair)
                {
                    var tracking = ExtractGuidOfRoot(rootPart);
                    // A type library root reuses the library root's GUID only when its structure
                    // time matches and that GUID is not empty.
                    if (InterfaceModelHelper.Has(rootData.Context, InterfaceContext.TypeLibrary))  // tracking GUIDs can differ, but only type library needs to preserve it!
                    {
                        var rootVersion = StorageManager.Declaration.CoreObject.GetLibraryRootPart()?.GetRootData();
                        if (rootVersion != null && rootVersion.StructureModified == rootData.StructureModified && rootVersion.TrackingGuid != Guid.Empty)
                        {
                            tracking = rootVersion.TrackingGuid;
                        }
                    }
                    rootData.TrackingGuid = tracking;
                }
            }

            var isConstant = rootPart.GetCoreAttributes().IsConstant;
            var isReferencedInstance = rootPart.HasLinks(InterfaceVersionRootData.UsedByVersions);

            if (!isConstant && !isReferencedInstance)
            {
                return;
            }

            var rootPartTargetExists = rootPart.GetTarget() != null;
            if (rootPartTargetExists)
            {
                var userRootPart = rootPart.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                if (userRootPart == null)
                {
                    return; // release was not done during submember assign (AssignFromDatablock does not call any routine...)
                }
                if (isReferencedInstance)
                {   // assign between user-parts is done with reference (data+name not used anyway)
                    if (!isConstant || rootPart.GetLinkedBlock() == null)
                    {
                        Logger.LogRootTimestampError("IsConstant", "false", "true");
                        if (Repair)
                        {
                            VersionElementWorkflowHandler.Instance.LockVersionElement(rootPart, CheckObject);
                        }
                    }
                }
            }

            // check timestamp
            var timeStamps = CheckObject.GetAttributeSet<ITimestampData>();
            // Each CheckEqual logs and returns true on a difference; the results are ORed, so any
            // difference triggers the later repair.
            var validRootTimeStamps =
                CheckEqual("InterfaceModified", rootData.InterfaceModified, timeStamps.InterfaceModified);

            validRootTimeStamps |= CheckEqual("StructureModified", rootData.StructureModified,
                timeStamps.StructureModified);

            if (!CheckObject.IsExactTypeOf(UserTypeData.TypeId) // UDT cannot have parameters, but can have symbolic values.
                && (rootPartTargetExists || CheckObject.IsInsideLibaryEnvironment()))
            {   // on block copies OBs, daynamics and formal parameter return the date of the link target (which might be created empty, while parameters are converted)
                validRootTimeStamps |= CheckEqual("ParameterModified", rootData.ParameterModified, timeStamps.ParameterModified);
            }

            validRootTimeStamps |= CheckEqual("OMSpTypeModified", rootData.OMSpTypeModified, timeStamps.OMSpTypeModified);

            // root data with name and blockName only available for non idb version on WELRATOR 1200 --> look for potential changes in the root part
            var hasRootVersion = !InterfaceModelHelper.Has(rootData.Context, InterfaceContext.Idb);
            string newBlockName = null;
            Guid newTrackingGuid = Guid.Empty;
            var rootLink = CheckObject.GetLinkedObject(CoreObject.VisiblePartInverse);
            if (rootLink != null && !CheckObject.IsInsideMasterCopies())
            {
                // parent obj (root part link target) from visible part --> (not member, because of generic types) parent
                var rootPartLink = rootLink.GetParent();
                var linkedName = rootPartLink.GetName();
                // The stored block name is replaced only when it differs from the linked name and
                // starts with the literal prefix shown.
                if (linkedName != rootData.BlockName && rootData.BlockName.StartsWith("hg1jahs3gd0jgs"))
                {
                    Logger.LogRootTimestampError("BlockName", rootData.BlockName, linkedName); // SRBBRSAO-29664: can happen for namechanged symbol -> wrong RootData BlockName
                    newBlockName = linkedName;
                    validRootTimeStamps = true;
                }

                if (rootPart.GetTarget() != null && !rootLink.IsCopyVersionElementInWork()) // tracking guid of TLib-ConfigCopies are not updated (SRBBRSAO-111376) / WKWD-918
                {
                    var rootPartParent = InterfaceModelHelper.GetLibraryRootPart(CheckObject);
                    if (rootPartParent != null && rootData.TrackingGuid != rootPartParent.GetRootData().TrackingGuid)
                    {
                        newTrackingGuid = rootPartParent.GetRootData().TrackingGuid;
                        Logger.LogRootTimestampError("TrackingGuid", rootData.TrackingGuid.ToString(), newTrackingGuid.ToString());
                        validRootTimeStamps = true;
                    }
                }
            }
            else if (hasRootVersion)
            {   // consistency is checked, because CheckAndRepair is the first code parsing interface of block after compile
                newBlockName = CheckObject.GetName();
                if (newBlockName != rootData.BlockName)
                {
                    Logger.LogRootTimestampError("BlockName", rootData.BlockName, newBlockName);
                    validRootTimeStamps = true;
                }
            }

            // Repair copies all five timestamps, not only the differing ones, and applies a new
            // name or GUID when one was found.
            if (validRootTimeStamps && hasRootVersion && Repair)
            {   
                // root data must be validated, because it will be stored in release (accessed directly below)
                // rootData.State must not be overwritten, because an compiled IDB after newer import can have wrong version
                rootData.InterfaceModified = timeStamps.InterfaceModified;
                rootData.StructureModified = timeStamps.StructureModified;
                rootData.ParameterModified = timeStamps.ParameterModified;
                rootData.OffsetModified = timeStamps.OffsetRelevantModified;
                rootData.OMSpTypeModified = timeStamps.OMSpTypeModified;
                if (newBlockName != null)
                {
                    rootData.BlockName = newBlockName;
                }
                if (newTrackingGuid != Guid.Empty)
                {
                    rootData.TrackingGuid = newTrackingGuid;
                }
            }
        }

        /// <summary>
        /// Returns true and logs both values in invariant culture when the times differ; equal
        /// times return false.
        /// </summary>
        private bool CheckEqual(string tsName, DateTime rootTime, DateTime blockTime)
        {
            if (rootTime == blockTime)
            {
                return false;
            }

            Logger.LogRootTimestampError(tsName, rootTime.ToString(CultureInfo.InvariantCulture),
                                             blockTime.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Parses the text after the last '/', or the whole name when there is none; a tail that is
        /// not a GUID makes the Guid constructor throw FormatException.
        /// </summary>
        internal static Guid ExtractGuidOfRoot(ICoreObject root)
        {
            string name = root.GetName();
            const char separator = '/';
            var index = name.LastIndexOf(separator) + 1;
            Guid trackingGuid = new Guid(name.Substring(index));
            return trackingGuid;
        }

        /// <summary>
        /// Skipped during convert. A root at the project version passes unless it is later than V1
        /// and has IDB context without being an IDB root. V1 roots pass for V13_8_3 projects, for
        /// IDB contexts that are not IDB roots and for DB block types; V13_8_4 and later are never
        /// changed. Anything else is logged and set to the project version in repair mode.
        /// </summary>
        private void ValidateRootVersion(ICoreObject rootPart)
        {
            if (IsProjectConvertActive)
            {
                return;   // during convert the root part of OB/DB may have not the correct type.
            }

            var rootData = InterfaceModelHelper.GetRootData(rootPart);
            var newContext = rootData.Context;
            var projectVersion = ModelHelper.GetProjectVersion(Declaration.BlockLogicObject);
            var rootPartVersion = rootData.Version;
            if (rootPartVersion == projectVersion)
            {
                if (rootPartVersion == InterfacePartVersion.V1 || !InterfaceModelHelper.Has(newContext, InterfaceContext.Idb) || InterfaceModelHelper.IsRootOfIDB(rootPart))
                {
                    return; // version is okay...
                }
            }

            if (rootPartVersion == InterfacePartVersion.V1)
            {   // transition to V13_8_3
                if (projectVersion == InterfacePartVersion.V13_8_3)
                {
                    return; // version is okay...
                }
                if (InterfaceModelHelper.Has(newContext, InterfaceContext.Idb) && !InterfaceModelHelper.IsRootOfIDB(rootPart))
                {
                    return;
                }
                if (InterfaceModelHelper.IsBlockType(newContext, InterfaceContext.DB))
                {
                    return;
                }
            }
            else if (rootPartVersion >= InterfacePartVersion.V13_8_4)
            {   // never reset V13_8_4,...
                return;
            }

            Logger.LogWrongRootVersion(rootPart, rootPartVersion);
            if (Repair)
            {
                rootData.Version = projectVersion;
            }
        }

        /// <summary>
        /// Data block data is skipped. The linked type library root is validated first and may
        /// replace rootPart. Language library blocks stop there. When the root has no target and is
        /// not from the system library, a local copy-version element is looked for; if found, the
        /// missing root is logged and repair instantiates (for elements in work) or edits the type
        /// library element, returning the new root through rootPart.
        /// </summary>
        private void InstantiateTypeLibRootPart(ref ICoreObject rootPart)
        {
            if (CheckObject.IsDataBlockData()) // WKWD-907
            {
                return; // DataBlocks retain their version element as there is no symbolic data access possible to DBs
            }

            ValidateLinkedTypeLibRoot(ref rootPart);

            if (TypeCategory == Category.LanguageLibraryBlock)
            {
                return;
            }

            if (rootPart.GetTarget() != null || InterfaceModelHelper.IsRootFromSysLib(rootPart))
            {
                return;     // target root element exists or is System library.
            }

            // get local object linked to orig type library
            var localObject = InterfaceModelHelper.GetCopyVersionElement(CheckObject, true);
            if (localObject == null) // seems wrong but is intended:
            {                       // SRBBRSAO-61459 (Usage of DB with type from type lib leads to selection issues after migration with RUB08)
                // no root object exist, but references exist locally.  --> this is an overlooked conversion bug.
                // there are blocks with broken member types using selected type  in TLib15(?)
                return;
            }

            Logger.LogMissingRootPartBelowPlc(localObject);
            if (Repair)
            {
                var cInfo = new Declaration(CheckObject, DeclarationServiceProvider.Instance);
                var copyLocalObject = InterfaceModelHelper.IsCopyVersionElementInWork(localObject)
                    ? ModelHelper.InstantiateTypeLibElement(cInfo, rootPart)    // no offsets are contained in converted units, which were already deployed to plcs => must be new elements!
                    : ModelHelper.EditTypeLibElement(cInfo);

                rootPart = copyLocalObject;
            }
        }

        /// <summary>
        /// Compares the library root of the copy-version element's visible part with the block's
        /// current library interface. Repair relinks the block, swaps localRoot when it was the old
        /// library root and releases the old root's version element.
        /// </summary>
        private void ValidateLinkedTypeLibRoot(ref ICoreObject localRoot)
        {
            var versionElement = InterfaceModelHelper.GetCopyVersionElement(CheckObject);
            if (versionElement == null)
            {
                return;
            }

            var plainPart = versionElement.GetFirstLinkedObject(CodeBlockDataByCopyVersionObject.VisibleParts);
            if (plainPart == null)
            {
                return;
            }

            var libRootPart = InterfaceModelHelper.GetLibraryRootPart(plainPart);
            if (libRootPart == null)
            {
                Logger.LogTypeLibRootInvalid(versionElement);
                return;
            }

            // check for linked target
            var current = InterfaceModelHelper.GetLibraryRootPart(CheckObject);
            if (current == libRootPart)
            {
                return;
            }

            Logger.LogTypeLibWrongRoot(versionElement,
                                       InterfaceModelHelper.GetLibraryRootPart(CheckObject)?.GetName() ?? "<missing>",
                                       libRootPart.GetName());

            if (Repair)
            {
                CheckObject.RemoveLinks(BlockInterfaceBaseData.CurrentLibraryInterface);
                CheckObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, libRootPart);

                // if block is DB, current version will not be used
                if (localRoot == current)
                {
                    localRoot = libRootPart;
                }
                if (current != null)
                {
                    VersionElementWorkflowHandler.Instance.ReleaseVersionElement(current);
                }
            }
        }

        /// <summary> check if XML can be read </summary>
        /// <returns>Returns <c>true</c> if xml can be imported, <c>false</c> otherwise</returns>
        private bool ValidateRootPartXml()
        {
            try
            {
                // Reading LineCollection parses the members; an XmlException is logged and returns
                // false instead of propagating.
                var lines = StorageRootPart.LineCollection;  // check if any of the Members can be parsed and has correct payload
                return true;
            }
            catch (XmlException) // xml maybe invalid if PartKind and Xml does not match etc
            {   // only happens for old converted projects ending up with future formats/types
                Logger.LogInvalidXml(StorageRootPart);
                return false;
            }
        }

        #region  properties  
        /// <summary>
        /// Resets every per-run field so a later run reloads them from its own declaration; Logger,
        /// MakeInformation and m_CalculatedStructDepth are kept.
        /// </summary>
        private void Cleanup()
        {
            CheckObject = null;
            m_Declaration = null;
            m_StorageManager = null;
            m_ExternalTypeInstanceManager = null;
            m_Root = null;
            m_TypeCategory = Category.None;
            m_SystemKnowHowProtected = null;
            m_ValueParser = null;
            m_SyntaxCheck = null;
        }

        private IDeclaration Declaration => m_Declaration;

        /// <summary>
        /// Cached on first use and cleared by Cleanup.
        /// </summary>
        private IStorageManager StorageManager => m_StorageManager ?? (m_StorageManager = Declaration.StorageManager);

        private IExternalTypeInstanceManager ExternalTypeInstanceManager => m_ExternalTypeInstanceManager ?? (m_ExternalTypeInstanceManager = StorageManager.ExternalTypeInstanceManager);

        private IXmlPartRoot StorageRootPart => m_Root ?? (m_Root = StorageManager.Root);

        /// <summary>
        /// Category.None marks the cache as empty, so an object whose category really is None is
        /// looked up again on every access.
        /// </summary>
        private Category TypeCategory {
            get
            {
                if (m_TypeCategory == Category.None)
                {
                    m_TypeCategory = CheckObject.GetTypeCategory(false);
                }
                return m_TypeCategory;
            }
        }

        /// <summary>
        /// Cached in a nullable so the know-how protection lookup runs at most once per run.
        /// </summary>
        private bool SystemKnowHowProtected
        {
            get
            {
                if (!m_SystemKnowHowProtected.HasValue)
                {
                    m_SystemKnowHowProtected = Declaration.CoreObject.GetCoreAttributes().Protection == ProtectionMode.KnowHow;
                }
                return m_SystemKnowHowProtected.Value;
            }
        }

        /// <summary>
        /// Reads the shared context flag on every access and is not cached, unlike the properties
        /// above.
        /// </summary>
        private static bool IsProjectConvertActive => BlockInterfaceContext.IsProjectConvertActive;

        private IMakeInformation MakeInformation { get; }

        /// <summary>
        /// Parser and syntax check are created from the declaration on first use and dropped by
        /// Cleanup.
        /// </summary>
        private IParserUtilities ValueParser => m_ValueParser ?? (m_ValueParser = ValueUtilities.GetParser(Declaration));

        private ISyntaxCheck SyntaxCheck => m_SyntaxCheck ?? (m_SyntaxCheck = ValueUtilities.GetSyntaxCheck(Declaration));

        private ICoreObject CheckObject { get; set; }

        private bool Repair { get; set; }

        /// <summary>
        /// Starts true in Setup; check steps AND into it or set it false, and callers can read it
        /// after a run.
        /// </summary>
        public bool Result { get; set; }

        private Logger Logger { get; }

        /// <summary>
        /// Never cleared by Cleanup, so entries stay across runs of one instance; it is handed to
        /// CheckRepairStructDepth only during convert.
        /// </summary>
        private readonly PEHashSet<ICoreObject> m_CalculatedStructDepth = new PEHashSet<ICoreObject>();

        #endregion properties

	}
}
