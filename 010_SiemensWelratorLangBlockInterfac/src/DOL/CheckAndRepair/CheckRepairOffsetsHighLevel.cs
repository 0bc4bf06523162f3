/*
 * Checks, and in repair mode corrects, the stored member offsets and memory-area sizes of one
 * block interface declaration. CheckRepair is the single entry point: it validates external block
 * sizes, then the per-section member offsets chosen by block family, then the byte-bool context
 * flag, and finally applies the collected consequences. Defective structure parts are gathered
 * recursively by DoCheckOffsetsOfStruct into a shared set that RepairDefectParts later resets and
 * saves. Overlap detection across members relies on CheckOffsetRange, which keeps a sorted list of
 * occupied bit intervals per memory area.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.Core;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.StateException;
using static Siemens.Welrator.Lang.BlockInterface.Utilities;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.Block;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.Blocks;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    /// <summary>
    /// This subclass is used to validate the offsets of a block interface.
    /// </summary>
    internal class CheckRepairOffsetsHighLevel
    {
        /// <summary>
        /// Structure parts found defective in repair mode; created lazily on the first defect, so
        /// it stays null when nothing needs repair.
        /// </summary>
        private PEHashSet<XmlStructurePart> m_DefectStructParts;
        /// <summary>
        /// Lazily computed cache for IgnoreOffsetsAfterMigration; null means not yet evaluated for
        /// this instance.
        /// </summary>
        private bool? m_IgnoreOffsetsAfterMigration;
        /// <summary>
        /// Stays null when the protected constructor is used, which is why every logging call goes
        /// through the null-conditional operator.
        /// </summary>
        private Logger Logger
        {
            get;
        }
        /// <summary>
        /// When true, defects are recorded for correction instead of only making the check fail.
        /// </summary>
        private bool Repair
        {
            get;
        }
        /// <summary>
        /// Gets the declaration for which the check and repair is performed.
        /// </summary>
        protected IDeclaration Declaration
        {
            get;
        }
        /// <summary>
        /// Gets or sets the value indicating whether the member offsets are OK.
        /// </summary>
        protected bool ValidOffsets
        {
            get; set;
        }
        /// <summary>
        /// Gets or sets a value indicating whether repair of
        /// the last storage unit (XmlPart) is required.
        /// </summary>
        protected bool UpdateRoot
        {
            get; set;
        }
        /// <summary>Gets or sets whether the last compilation of the block has to be invalidated or not.</summary>
        /// <value>If st is to invalidated, the return value is <c>true</c>; otherwise it is <c>false</c>.</value>
        /// <since>V13.0 SP1</since>
        private bool UpdateMakeFlags
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the result status to be returned after method call of 'CheckExternalBlockSizes'.
        /// Property is available immediately after call of check method.
        /// </summary>
        protected ExternalBlockSizeState ExternalBlockSizeState
        {
            get; set;
        }
        /// <summary>
        /// Callback handed to CheckRepairExternalBlockSizes for reporting invalid sizes; virtual so
        /// subclasses can report differently.
        /// </summary>
        protected virtual Action<string, string, int, int> ExternalBlockSizeAction =>
            Logger.LogInvalidBlockSizeAtUsage;
        /// <summary>
        /// State assigned to the offsets of the special structure part.
        /// </summary>
        protected virtual OffsetState OffsetState => OffsetState.Invalid;
        /// <summary>
        /// Evaluated once per instance: true only when the PLC has program information and its next
        /// build level equals the value named below. When true, CheckMemberOffset accepts members
        /// that extend past their block size.
        /// </summary>
        private bool IgnoreOffsetsAfterMigration
        {
            get
            {
                if (m_IgnoreOffsetsAfterMigration == null)
                {
                    VELVOTROInfo plcInfo = Declaration.PLC;
                    m_IgnoreOffsetsAfterMigration = (plcInfo.ProgramInfo != null) &&
                        (ProgramInformation.GetNextBuildLevel(plcInfo) == NextBuildLevel.S7_1200_RuntimeFramework);
                }

                return m_IgnoreOffsetsAfterMigration.Value;
            }
        }

        /// <summary>
        /// Public entry requires a logger; the chained constructor sets the declaration, repair
        /// mode and initial flags.
        /// </summary>
        public CheckRepairOffsetsHighLevel(IDeclaration decl, Logger logger, bool repair)
            : this(decl, repair)
        {
            this.Logger = logger ?? throw new ArgumentNullException("logger");
        }

        /// <summary>
        /// Subclasses may use this constructor without a logger; ValidOffsets starts true and
        /// neither repair flag is set.
        /// </summary>
        protected CheckRepairOffsetsHighLevel(IDeclaration decl, bool repair)
        {
            this.Declaration = decl ?? throw new ArgumentNullException("decl");
            this.Repair = repair;

            this.ValidOffsets = true;
            UpdateRoot = UpdateMakeFlags = false;
        }

        /// <summary>
        /// Checks the member offsets of block interface within this instance.
        /// Furthermore, the offsets will be corrected during the execution of this method,
        /// if the offsets aren't valid.
        /// </summary>
        /// <returns>
        /// A value indicating whether the checked offsets are correct (true) or untenable (false).
        /// </returns>
        public bool CheckRepair()
        {
            // Declarations excluded by CanCheckRepairHighLevel count as valid and are neither
            // checked nor repaired.
            if (!CanCheckRepairHighLevel())
            {
                return true;
            }

            CheckExternalBlockSizes();
            if (!SkipMemberOffsetsCheck())
            {
                CheckMemberOffsets();
            }

            CheckByteBoolSetting();

            return ExecuteConsequences();
        }

        /// <summary>
        /// Returns false for instance DBs, library blocks or instance DBs, the two listed block
        /// kinds and the two listed protection levels; everything else is checked.
        /// </summary>
        private bool CanCheckRepairHighLevel()
        {
            var decl = Declaration;

            if (decl.IsInstanceDB || decl.IsLibraryBlockOrIDB)
            {
                return false;
            }

            var logicObject = decl.BlockLogicObject;

            switch (logicObject.Kind)
            {
                case BlockKind.LL:
                case BlockKind.DB:
                    return false;
            }

            switch (logicObject.ObjectState.ProtectionLevel)
            {
                case ProtectionLevel.KH:
                case ProtectionLevel.SP7KHE2:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the available size values of the external blocks are valid based on the known size limits.
        /// </summary>
        private void CheckExternalBlockSizes()
        {
            // The result of Check is cast to ExternalBlockSizeState and kept so callers can read
            // it after CheckRepair.
            var ebsu = new CheckRepairExternalBlockSizes(Declaration, ExternalBlockSizeAction);

            this.ExternalBlockSizeState = (ExternalBlockSizeState)ebsu.Check();
            if (ExternalBlockSizeState != ExternalBlockSizeState.Valid)
            {
                // In repair mode an invalid external size does not clear ValidOffsets.
                if (!this.Repair)
                {
                    this.ValidOffsets = false;
                }
            }
        }

        /// <summary>
        /// Member offsets are skipped while the interface is deserializing or when the core object
        /// carries the "ForceRebuildOffsets" expando flag; virtual so subclasses can add
        /// conditions.
        /// </summary>
        protected virtual bool SkipMemberOffsetsCheck()
        {
            return Declaration.Has(Model.Structures.InterfaceState.Deserializing) ||
                   Declaration.CoreObject.GetIECPLExpandoData("ForceRebuildOffsets", false);
        }

        /// <summary>
        /// Executes the consequences caused by a preceding offset calculation error.
        /// </summary>
        /// <returns>
        /// false if the Repair flag was not set and there were found offset errors.
        /// Otherwise true.
        /// </returns>
        protected virtual bool ExecuteConsequences()
        {
            // Check-only mode changes nothing and just reports the collected result.
            if (!this.Repair)
            {
                return this.ValidOffsets;
            }

            // Defect parts are repaired before the root reset, and both come before the flush so
            // that all parts marked dirty are written back in one step.
            RepairDefectParts();
            if (UpdateRoot)
            {
                ((IBLBlockInterfaceInternal)Declaration).ResetOffsets();
            }

            Declaration.StorageManager.FlushDirtyXmlParts();

            return this.ValidOffsets;
        }

        /// <summary>
        /// Repairs defect parts and marks them 'dirty' (to be written back)
        /// </summary>
        protected void RepairDefectParts()
        {
            // Nothing was recorded, so no timestamps, change state or make flags are touched.
            if (m_DefectStructParts is null || m_DefectStructParts.Count == 0)
            {
                return;
            }

            IDeclaration decl = Declaration;
            // Undefined means the change state is not restored after saving.
            ChangeState changeState = ChangeState.Undefined;

            // The current change state is remembered only when it is Current, or Master inside a
            // type library; only then can it be put back after the save below.
            if (decl.BlockLogicObject.CurrentChangeState == ChangeState.Current
                || (decl.BlockLogicObject.CurrentChangeState == ChangeState.Master
                    && IecplUtilities.IsInsideTypeLibrary(decl.CoreObject)))
            {
                changeState = decl.BlockLogicObject.CurrentChangeState;
            }

            // Plus PLCs always get their offline timestamps updated; UpdateRoot adds the interface
            // and version timestamps.
            Timestamps timeChanged = decl.IsPlusPLC
                ? Timestamps.TimestampOffline | Timestamps.TimestampOfflineOnline
                : Timestamps.Undefined;
            if (UpdateRoot)
            {
                // Outside a type library a free version element is requested from the workflow
                // handler before the interface timestamps change.
                if (!IecplUtilities.IsInsideTypeLibrary(decl.CoreObject))
                {
                    VersionElementWorkflowHandler.Instance.GetFreeVersionElement(decl.StorageManager, null);
                }

                timeChanged |= Timestamps.TimestampInterface |
                    Timestamps.InterfaceVersion | Timestamps.FamilyVersion;
            }

            // Each part is reset and saved while the storage manager carries the subclass-defined
            // OffsetState; afterwards it is set back to Valid.
            decl.StorageManager.OffsetState = OffsetState;
            foreach (XmlStructurePart structPart in m_DefectStructParts)
            {
                structPart.ResetOffsets();
                structPart.Save();
            }

            decl.StorageManager.OffsetState = OffsetState.Valid;

            decl.BlockTimestamps.Set(timeChanged, default(DateTime));
            if (UpdateMakeFlags)
            {
                decl.BlockLogicObject.BuildInfo.SetMakeBody(false);
            }

            // A root update always counts as a change that needs the interface version root
            // attributes refreshed.
            bool changeStateChanged = UpdateRoot;
            // If the state read after saving is To_be_quality_assured, the state remembered above
            // is written back and the change is noted.
            if (changeState != ChangeState.Undefined
                && decl.BlockLogicObject.CurrentChangeState == ChangeState.To_be_quality_assured)
            {
                decl.BlockLogicObject.CurrentChangeState = changeState;

                changeStateChanged = true;
            }

            if (changeStateChanged)
            {
                ICoreObject varInterface = decl.RootPart.PartCoreObject;
                // Block attributes are copied to the interface version root only when the root
                // part's core object is constant.
                if (varInterface.GetCoreAttributes().IsConstant)
                {
                    VersionElementWorkflowHandler.Instance.SetBlockAttributesToInterfaceVersionRoot(
                        decl.CoreObject, varInterface, true, "");
                }
            }
        }

        /// <summary>
        /// Checks the member offsets of the interface.
        /// </summary>
        private void CheckMemberOffsets()
        {
            var decl = Declaration;
            // Declarations without offsets leave ValidOffsets unchanged.
            if (!decl.HasOffsets)
                return;

            // The non-short-circuit &= lets every check run and log even after an earlier one
            // failed; unlisted families are not checked.
            bool ok = true;
            switch (decl.BlockTypeFamily)
            {
                case BlockTypeFamily.UDTFamily:
                    ok &= CheckUdtOffsets();
                    break;
                case BlockTypeFamily.DBFamily:
                    ok &= CheckParameterSectionOffsets(decl);
                    ok &= CheckTempSection();
                    break;
                case BlockTypeFamily.FCFamily:
                case BlockTypeFamily.DataFamily:
                case BlockTypeFamily.SFCFamily:
                    ok &= CheckSectionOffsets();
                    break;
                case BlockTypeFamily.FBFamily:
                    ok &= CheckSectionOffsets();
                    ok &= CheckTempSection();
                    break;
                default:
                    break;
            }

            ValidOffsets &= ok;
        }

        /// <summary>
        /// Plain structs are checked recursively; every other parameter line only has to have an
        /// assigned offset in the layout the block uses (optimized when access is symbolic only).
        /// </summary>
        private bool CheckParameterSectionOffsets(IDeclaration decl)
        {
            bool allOk = true;
            foreach (ILine line in Utilities.EnumerateParamSectionLines(decl))
            {
                if (line.TypeData.IsPlainStruct())
                {
                    allOk &= DoCheckOffsetsOfStruct(line);
                }
                else
                {
                    allOk &= CheckLineOffsets(line, decl.SymbolicAccessOnly);
                }
            }

            return allOk;
        }

        /// <summary>
        /// An offset of int.MinValue counts as invalid; any other value passes, with no check of
        /// range or overlap.
        /// </summary>
        private static bool CheckLineOffsets(ILine line, bool optimized)
        {
            var offset = optimized ? line.OptimizedOffset : line.StandardOffset;
            return offset != int.MinValue;
        }

        /// <summary>
        /// Validates the HasByteBool context flag of the root part; skipped when offsets are
        /// already invalid, while deserializing, for organization and extension blocks, or when the
        /// flag is not set.
        /// </summary>
        private void CheckByteBoolSetting()
        {
            if (!ValidOffsets)
            {
                return;
            }

            IDeclaration decl = Declaration;
            if (decl.Has(Model.Structures.InterfaceState.Deserializing))
            {
                return;
            }

            switch (decl.BlockType)
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OrganizationBlock:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.ExtensionBlock:
                    return;
            }

            IXmlPartRoot varPart = decl.RootPart;
            if (!varPart.Has(Model.Structures.InterfaceContext.HasByteBool))
            {
                return;
            }

            // When byte bool is a supported feature, the HasByteBool context flag counts as wrong:
            // repair removes the flag, otherwise the offsets are reported invalid.
            if (decl.Features.SupportsByteBool)
            {
                Logger?.LogInvalidOffsetSetting(decl.Name, "HasByteBool", Repair);

                if (this.Repair)
                {
                    varPart.VersionData.Context &= ~Model.Structures.InterfaceContext.HasByteBool;
                    return;
                }

                ValidOffsets = false;
                return;
            }

            // Otherwise a root with offsets whose type flags carry ByteBoolBoolean is wrong;
            // repair clears the offset info, resets all offsets and marks the block as MustMake.
            if (decl.HasOffsets && varPart.TypeFlags.Has(TypeFlags.ByteBoolBoolean))
            {
                Logger?.LogInvalidOffsetSetting(decl.Name, "HasByteBool", Repair);
                if (!Repair)
                {
                    ValidOffsets = false;
                }
                else
                {
                    varPart.PartData.OffsetInfo = default(Model.Structures.OffsetInfo);
                    ((IBLBlockInterfaceInternal)decl).ResetOffsets();

                    IIECPLObject logic = decl.BlockLogicObject;
                    logic.BuildInfo.CompileState = CompileArtefacts.MustMake;
                }
            }
        }

        /// <summary>
        /// Checks each member of a data type: nested structs recursively, standard end positions
        /// against the type's TCom size, optimized end positions against its Nena bit size, and
        /// overlap of optimized ranges.
        /// </summary>
        private bool CheckUdtOffsets()
        {
            // Occupied ranges start with two sentinels, -1 to -1 and int.MaxValue, so
            // CheckOffsetRange always finds a neighbour below and above any real offset.
            var ranges = new SortedList<int, int> { { -1, -1 }, { int.MaxValue, 0 } };
            var rootView = Declaration.CreateStructuralView(ViewElements.AllButSections);
            var memoryLayout = (UDTMemoryLayout)rootView.BlockMemoryLayout.Datatype;

            bool result = true;
            foreach (IMember member in rootView)
            {
                result &= DoCheckOffsetsOfStruct(member.GetLine());

                var member_ML = member.MemoryLayout.Member;

                var line = member.GetLine();
                int elementBitSize, plusBitSize;
                ITypeDataPrivate td = line.TypeData;
                // Structs, arrays of structs and string arrays take their sizes from the struct
                // info; for arrays the element size is replaced by the member's TCom size and the
                // plus size is scaled over all array dimensions.
                if (td.IsStructured() || (td.IsArray
                        && (td.ElementType.IsStructured() || td.IsAnyString)))
                {
                    line.GetStructInfo(out elementBitSize, out plusBitSize);
                    if (td.IsArray)
                    {
                        elementBitSize = member_ML.TComSize;
                        plusBitSize = (int)TypeDataUtilities.CalcArrayBitSize(td.ArrayDimensions, (uint)plusBitSize, false);
                    }
                }
                else
                {
                    elementBitSize = member_ML.TComSize;
                    plusBitSize = member_ML.BitSize;
                }

                // Both checks compare an end position, offset plus size, against the data type's
                // total size; for example an offset of 16 with size 16 ends at 32 and passes for a
                // total size of 32.
                result &= CheckMemberOffset(line.Name, line.StandardOffset + elementBitSize, memoryLayout.TComSize, "TCom");
                result &= CheckMemberOffset(member.Name, line.OptimizedOffset + plusBitSize, memoryLayout.NenaBitsize, "Nena");
                if (!CheckOffsetRange(line.OptimizedOffset, plusBitSize, ranges))
                {
                    result = false;
                    Logger?.LogAmbiguousOffsets(line.Name, line.OptimizedOffset, plusBitSize);
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the member lines of the view built below: nested structs recursively, then every
        /// non-overlay member must have a standard offset, and members with local access must stay
        /// inside the unpadded local stack without overlapping each other.
        /// </summary>
        private bool CheckTempSection()
        {
            var ranges = new SortedList<int, int> { { -1, -1 }, { int.MaxValue, 0 } };
            // We are only interested in TEMPs
            var rootView = Declaration.CreateStructuralView((ViewElements)262);
            var memoryLayout = rootView.BlockMemoryLayout.LocalStack;

            bool result = true;
            foreach (IMember member in rootView)
            {
                var line = member.GetLine();
                result &= DoCheckOffsetsOfStruct(line);
                if (!member.IsOverlayMember)
                {
                    // A missing standard offset fails the check and skips the remaining tests for
                    // that member.
                    if (line.StandardOffset == int.MinValue)
                    {
                        result = false;
                        continue;
                    }

                    var mml = member.MemoryLayout.Member;
                    if (mml != null && mml.ParameterAccess == ParameterAccess.LocalAccess)
                    {
                        int offset = mml.AbsoluteOffset;
                        int blockSize = mml.BitSize;
                        result &= CheckMemberOffset(member.Name, offset + blockSize, memoryLayout.LocalStackUnpaddedSize,
                            "LStack");
                        if (!CheckOffsetRange(offset, blockSize, ranges))
                        {
                            result = false;
                            Logger?.LogAmbiguousOffsets(member.Name, offset, blockSize, "LStack");
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks member and multi-instance offsets of the sections against the block's area sizes,
        /// detects overlaps separately per memory area, and tests the volatile area against the
        /// extension memory.
        /// </summary>
        private bool CheckSectionOffsets()
        {
            // The other two range lists are copies of this one, so all three start with the same
            // sentinels but are filled independently.
            var retainAreaRanges = new SortedList<int, int> { { -1, -1 }, { int.MaxValue, 0 } };
            var ioRanges = new SortedList<int, int>(retainAreaRanges);
            var volatileAreaRanges = new SortedList<int, int>(ioRanges);

            IDeclaration decl = Declaration;
            // For FB, FC and SFC families on plus PLCs the first 32 bits of the volatile area are
            // marked occupied, so a member starting below 32 is reported as overlapping.
            if (decl.IsPlusPLC)
            {
                switch (decl.BlockTypeFamily)
                {
                    case BlockTypeFamily.FBFamily:
                    case BlockTypeFamily.FCFamily:
                    case BlockTypeFamily.SFCFamily:
                        // The technology object pointer is placed in the volatile area
                        volatileAreaRanges.Add(0, 32);
                        break;
                }
            }

            // Is the block a master copy? (master copies may be incorrect...)
            bool isMaster = IecplUtilities.IsInsideMasterCopies(decl.CoreObject);

            bool isTLibPlusMpFb = decl.IsPlusPLC && IecplUtilities.IsInsideTypeLibrary(decl.CoreObject);

            // When this holds, CheckMultiInstanceOffsets skips the TCom check for multi-instances.
            bool forceOffsetRebuild = decl.IsFailsafe
                || decl.CoreObject.GetIECPLExpandoData("ForceRebuildOffsets", false)
                || KhpBlockUtilities.IsKhpBeforeV14(decl.BlockLogicObject as IBlock);

            bool result = true;
            var rootView = decl.CreateStructuralView((ViewElements)198);
            IBlockLayout blockSizes = rootView.BlockMemoryLayout.Block;

            bool areBlockAreaSizesOk = true;
            int blockVolatileAreaSize = blockSizes.VolatileAreaSize;
            // The block-level extension memory check runs only when there is a volatile area; a
            // failure here also disables the per-member extension checks below.
            if(blockVolatileAreaSize > 0)
            {
                // validations between extension memory size and block volatile size
                areBlockAreaSizesOk = IsBlockSizeAreaOverlapWithExtensionMemoryValid(blockVolatileAreaSize);
            }

            foreach (IMember member in rootView)
            {
                result &= DoCheckOffsetsOfStruct(member.GetLine());

                if (!member.IsOverlayMember)
                {
                    var memoryLayout = member.MemoryLayout;
                    if (memoryLayout.Member != null)
                    {
                        SortedList<int, int> rangeList;
                        // Inside master copies, members of the DataType kind are not checked.
                        if (!isMaster || member.TypeData.Kind != TypeDataKind.DataType)
                        {
                            var member_ML = memoryLayout.Member;
                            // Array members are left out of the TCom end check.
                            if (member.TypeData.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Array)
                            {
                                result &= CheckMemberOffset(member.Name, member_ML.TComOffset + member_ML.TComSize,
                                    blockSizes.TComSize, "TCom");
                            }

                            // This runs before the remanence switch, so an unsupported remanence
                            // throws NotSupportedException from TryGetOptimizedBlockSize before
                            // the switch can skip the member.
                            result &= CheckMemberPlusOffset(member, member_ML, blockSizes);

                            // Each remanence area gets its own range list, used under the names as
                            // they stand; any other remanence, such as the local stack, skips the
                            // overlap and extension checks.
                            switch (member_ML.Remanence)
                            {
                                case ParameterArea.Classic:
                                    rangeList = retainAreaRanges;
                                    break;
                                case ParameterArea.Retain:
                                    rangeList = ioRanges;
                                    break;
                                case ParameterArea.Volatile:
                                    rangeList = volatileAreaRanges;
                                    break;
                                default:
                                    continue;
                            }
                            var offset = member_ML.AbsoluteOffset;
                            var bitSize = member_ML.BitSize;
                            if (!CheckOffsetRange(offset, bitSize, rangeList))
                            {
                                result = false;
                                Logger?.LogAmbiguousOffsets(member.Name, offset, bitSize, member_ML.Remanence.ToString());
                            }

                            // Once one volatile member fails the extension memory test, later
                            // members are no longer tested.
                            if(member_ML.Remanence == ParameterArea.Volatile)
                            {
                                if(areBlockAreaSizesOk)
                                {
                                    // validations between extension memory size and member with volatile area size
                                    areBlockAreaSizesOk = IsMemberSizeAreaOverlapWithExtensionMemoryValid(offset, bitSize, blockVolatileAreaSize);
                                }
                            }
                        }
                    }
                    else if (memoryLayout.MultiFB != null)
                    {
                        // A TypeLib plus st fb overrules the ASIEC type library check and thus the global offset check.
                        // Because incorrect beginnings and sizes of the RETAIN and VOLATILE MI areas can be written.
                        // N.b. We cannot simply check the child instance block, because the same instance can be used in other
                        // containers coming from any type library. Hence we cannot distinguish offset from its concrete TL.
                        // TypeLib AWL blocks do not possess MultiFBLayout.
                        if (isTLibPlusMpFb)
                        {
                            // In a type-library plus block, a multi-instance whose child root part
                            // carries the MasterMultiInstanceFB context is skipped entirely.
                            var asiecPart = (member.GetLine()?.ChildrenPart) as IXmlPartRoot;
                            if (asiecPart != null
                                && InterfaceModelHelper.Has(asiecPart.VersionData.Context,
                                    Model.Structures.InterfaceContext.MasterMultiInstanceFB))
                            {
                                continue;
                            }
                        }

                        var multiFb = memoryLayout.MultiFB;
                        result &= CheckMultiInstanceOffsets(member, multiFb, blockSizes, forceOffsetRebuild);

                        // Multi-instance areas take part in the overlap checks only when they have
                        // a non-zero size; their start and size occupy a range in the matching
                        // list.
                        if (multiFb.ClassicAreaSize > 0 &&
                           !CheckOffsetRange(multiFb.StartOfClassicArea, multiFb.ClassicAreaSize, retainAreaRanges))
                        {
                            result = false;
                            Logger?.LogAmbiguousOffsets(member.Name, multiFb.StartOfClassicArea, multiFb.ClassicAreaSize,
                                "Classic");
                        }

                        if (multiFb.RetainAreaSize > 0 &&
                            !CheckOffsetRange(multiFb.StartOfRetainArea, multiFb.RetainAreaSize, ioRanges))
                        {
                            result = false;
                            Logger?.LogAmbiguousOffsets(member.Name, multiFb.StartOfRetainArea, multiFb.RetainAreaSize,
                                "Retain");
                        }

                        if (multiFb.VolatileAreaSize > 0 &&
                            !CheckOffsetRange(multiFb.StartOfVolatileArea, multiFb.VolatileAreaSize,
                                volatileAreaRanges))
                        {
                            result = false;
                            Logger?.LogAmbiguousOffsets(member.Name, multiFb.StartOfVolatileArea, multiFb.VolatileAreaSize,
                                "Volatile");
                        }
                    }
                }
            }
            // Offset problems and extension memory problems both make the result false.
            return result && areBlockAreaSizesOk;
        }

        /// <summary>
        /// The extension memory has to fit into the block's volatile area; for example a block
        /// volatile size of 256 bits and an extension of 8 bytes, which is 64 bits, passes.
        /// </summary>
        private bool IsBlockSizeAreaOverlapWithExtensionMemoryValid(int blockVolatileAreaSize)
        {
            int extensionMemoryBitSize= GetExtensionMemoryBitSize();
            // A negative size means no extension memory applies, so the check passes.
            if(extensionMemoryBitSize < 0)
            {
                return true;
            }

            if(extensionMemoryBitSize <= blockVolatileAreaSize)
            {
                return true;
            }

            //  Log Error
            int extensionMemoryOffset = blockVolatileAreaSize - extensionMemoryBitSize;
            Logger?.LogAmbiguousOffsets("ExtensionMemory", extensionMemoryOffset, extensionMemoryBitSize, "Volatile");
            return false;
        }

        /// <summary>
        /// The extension memory is taken to occupy the last bits of the volatile area: with 256
        /// bits and a 64-bit extension it starts at 192, so a member at 160 with 32 bits ends at
        /// 192 and passes, while one with 40 bits ends at 200 and fails.
        /// </summary>
        private bool IsMemberSizeAreaOverlapWithExtensionMemoryValid(int memberStartOfVolatileArea, int memberVolatileAreaSize,
            int blockVolatileAreaSize)
        {
            int extensionMemoryBitSize= GetExtensionMemoryBitSize();
            if(extensionMemoryBitSize < 0)
            {
                return true;
            }

            int extensionMemoryOffset = blockVolatileAreaSize-extensionMemoryBitSize;

            var finalMemberVolatileSize = memberStartOfVolatileArea + memberVolatileAreaSize;
            if (finalMemberVolatileSize <= extensionMemoryOffset)
            {
                return true;
            }

            //  Log Error
            Logger?.LogAmbiguousOffsets("ExtensionMemory", extensionMemoryOffset, extensionMemoryBitSize, "Volatile");
            return false;
        }

        /// <summary>
        /// Returns the extension memory's volatile size in bits, or -1 while loading, when the
        /// feature is not supported or when there is no extension memory manager.
        /// </summary>
        private int GetExtensionMemoryBitSize()
        {
            IDeclaration decl = Declaration;
            if (decl.Has(Model.Structures.InterfaceState.Loading))
            {
                return -1;
            }

            if (!decl.Features.SupportsExtensionMemory(true))
            {
                return -1;
            }

            ExtensionMemoryManager extensionManager = decl.StorageManager.GetExtensionMemoryManager(true);
            if (extensionManager is null)
            {
                return -1;
            }

            // VolatileSize is multiplied by 8 to turn bytes into bits, matching the other offsets.
            int extensionMemoryBitSize = extensionManager.VolatileSize * 8;
            return extensionMemoryBitSize;
        }

        /// <summary>
        /// Each area of the multi-instance must end inside the same area of the enclosing block;
        /// the TCom end check is skipped when ignoreTCom is set.
        /// </summary>
        private bool CheckMultiInstanceOffsets(IMember member, IMultiFBLayout multiFb, IBlockLayout blockSizes, bool ignoreTCom)
        {
            bool result = CheckMemberOffset(member.Name, multiFb.StartOfClassicArea + multiFb.ClassicAreaSize,
                blockSizes.ClassicAreaSize, ParameterArea.Classic.ToString());
            result &= CheckMemberOffset(member.Name, multiFb.StartOfRetainArea + multiFb.RetainAreaSize,
                blockSizes.RetainAreaSize, ParameterArea.Retain.ToString());
            result &= CheckMemberOffset(member.Name, multiFb.StartOfVolatileArea + multiFb.VolatileAreaSize,
                blockSizes.VolatileAreaSize, ParameterArea.Volatile.ToString());

            if (!ignoreTCom)
            {
                result &= CheckMemberOffset(member.Name, multiFb.TComOffset + multiFb.TComSize,
                    blockSizes.TComSize, "TCom");
            }

            return result;
        }

        /// <summary>
        /// Members whose area size cannot be determined, that is the listed local-stack parameter
        /// kinds, pass without a check.
        /// </summary>
        private bool CheckMemberPlusOffset(IMember member, IMemberLayout mml, IBlockLayout blockSizes)
        {
            int optimizedBlockSize;
            if (!TryGetOptimizedBlockSize(blockSizes, mml, out optimizedBlockSize))
            {
                return true;
            }

            return CheckMemberOffset(member.Name, mml.AbsoluteOffset + mml.BitSize, optimizedBlockSize,
                mml.Remanence.ToString());
        }

        /// <summary>
        /// memberSize is the member's end position, offset plus size; an end equal to the block
        /// size still fits.
        /// </summary>
        private bool CheckMemberOffset(string memberName, int memberSize, int blockSize, string memoryArea)
        {
            if (memberSize <= blockSize)
            {
                return true;
            }

            // Members past the block end are accepted silently when offsets after migration are
            // ignored, so nothing is logged then.
            if (IgnoreOffsetsAfterMigration)
            {
                return true;
            }

            Logger?.LogInvalidOffset(memberName, memoryArea);
            return false;
        }

        /// <summary>
        /// Maps the member's remanence to the matching area size of the block; for local stack
        /// members it returns true only with local access, false for the four reference or
        /// by-reference kinds, and throws NotSupportedException for every other combination.
        /// </summary>
        private static bool TryGetOptimizedBlockSize(IBlockLayout blockSizes, IMemberLayout mml,
                                                     out int optimizedBlockSize)
        {
            switch (mml.Remanence)
            {
                case ParameterArea.Classic:
                    optimizedBlockSize = blockSizes.ClassicAreaSize;
                    return true;
                case ParameterArea.Retain:
                    optimizedBlockSize = blockSizes.RetainAreaSize;
                    return true;
                case ParameterArea.Volatile:
                    optimizedBlockSize = blockSizes.VolatileAreaSize;
                    return true;
                case ParameterArea.LocalStack:
                    {
                        // only 1214 (and later)
                        if (mml.ParameterAccess == ParameterAccess.LocalAccess)
                        {
                            optimizedBlockSize = blockSizes.LocalStackUnpaddedSize;
                            return true;
                        }
                        // For the following parameters we currently can't check the offset
                        if (mml.ParameterAccess == ParameterAccess.CurrentInstanceReference
                           || mml.ParameterAccess == ParameterAccess.StaticInstanceReference
                           || mml.ParameterAccess == ParameterAccess.ObjectCastInput
                           || mml.ParameterAccess == ParameterAccess.OutputParameterByRef)
                        {
                            optimizedBlockSize = 0;
                            return false;
                        }

                        break;
                    }

                default:
                    break;
            }

            throw new NotSupportedException("unknown remanence");
        }

        /// <summary>
        /// Reserves the interval from minOffset to minOffset plus plusBitSize in rangeList, a
        /// sorted map of disjoint occupied intervals from start to end, and returns false if it
        /// would overlap an existing one. Adjacent intervals are merged: with 0 to 32 stored,
        /// adding 32 with size 16 extends the entry to 0 to 48, while adding 0 with size 8
        /// afterwards finds a lower end of 48 above 0 and returns false.
        /// </summary>
        private static bool CheckOffsetRange(int minOffset, int plusBitSize, SortedList<int, int> rangeList)
        {
            int maxOffset = minOffset + plusBitSize;

            // Starts at the last entry before the upper sentinel and walks down to the interval
            // with the largest start not above minOffset; index 0, the -1 sentinel, is the floor.
            int lowerIndex = rangeList.Count - 2;
            while (lowerIndex > 0 && rangeList.ElementAt(lowerIndex).Key > minOffset)
            {
                lowerIndex--;
            }

            var lowPair = rangeList.ElementAt(lowerIndex);
            var highPair = rangeList.ElementAt(lowerIndex + 1);
            // The new interval lies strictly between its neighbours and becomes a separate entry.
            if (lowPair.Value < minOffset && highPair.Key > maxOffset)
            {
                rangeList.Add(minOffset, maxOffset);
                return true;
            }

            // It starts exactly where the lower interval ends, so that entry is extended.
            if (lowPair.Value == minOffset && highPair.Key > maxOffset)
            {
                rangeList[lowPair.Key] = maxOffset;
                return true;
            }

            // It ends exactly where the upper interval starts, so the upper entry is replaced by
            // one that starts at minOffset and keeps the old end.
            if (lowPair.Value < minOffset && highPair.Key == maxOffset)
            {
                maxOffset = rangeList[maxOffset];

                rangeList.Remove(highPair.Key);
                rangeList.Add(minOffset, maxOffset);
                return true;
            }

            // It fills the gap between both neighbours exactly, so all three merge into one entry.
            if (lowPair.Value == minOffset && highPair.Key == maxOffset)
            {
                minOffset = lowPair.Key;
                maxOffset = highPair.Value;

                rangeList.Remove(lowPair.Key);
                rangeList.Remove(highPair.Key);
                rangeList.Add(minOffset, maxOffset);
                return true;
            }

            // Any other position means the new interval overlaps an occupied one.
            return false;
        }


        /// <summary>
        /// Recursively checks the structure part below a line: each line's standard offset against
        /// the value recalculated from its predecessors, optimized end positions against the
        /// optimized struct size, overlap of optimized ranges, the standard total size and non-zero
        /// type flags. Sections and lines without a structure part pass.
        /// </summary>
        private bool DoCheckOffsetsOfStruct(ILineContainer parent)
        {
            var part = parent.ChildrenPart as XmlStructurePart;
            if (part is null || parent.IsSection)
            {
                return true;
            }

            bool sizeStand = true;
            bool sizeOptim = true;
            int size = part.OptimizedBitSize;
            // A zero optimized size turns off the optimized end check by using int.MaxValue, and
            // counts as valid only when the struct has no members.
            if (size == 0)
            {   // old versions generated for empty structures 0-length and now its sudo-defect
                size = int.MaxValue;
                sizeOptim = part.TotalMemberCount == 0;
            }

            SortedList<int, int> ranges = new SortedList<int, int>{
                { -1, -1 }, { int.MaxValue, 0 }
            };

            // Running standard end position, advanced by CalcStandardOffset for each line in
            // order; after the loop it is the standard size needed by all lines.
            int expandEndPos = 0;

            bool result = true,
                 offsetsStand = true,
                 rangesResult = true;
            foreach (ILine line in part.LineCollection)
            {
                // Child structures are checked and, in repair mode, recorded before this level is
                // judged.
                result &= DoCheckOffsetsOfStruct(line);   // recursion!

                var td = line.TypeData;
                int unalignedEndPos, plusSpace;
                GetSizes(line, td, out unalignedEndPos, out plusSpace);
                // calc. what the standard offset _should_ be
                int aMemOffsetStand = Siemens.Welrator.Lang.BlockInterface.Compile.Offsets.NewOffsetCalculator.CalcStandardOffset(
                    ref expandEndPos, td, unalignedEndPos, ref plusSpace);

                sizeOptim &= CheckMemberOffset(line.Name, line.OptimizedOffset + plusSpace, size, "optimized");
                if (aMemOffsetStand != line.StandardOffset)
                {
                    offsetsStand = false;
                    Logger?.LogInvalidOffset(line.Name, "standard");
                }

                if (!CheckOffsetRange(line.OptimizedOffset, plusSpace, ranges))
                {
                    rangesResult = false;
                    Logger?.LogAmbiguousOffsets(line.Name, line.OptimizedOffset, plusSpace, "optimized");
                }
            }

            if (expandEndPos > part.StandardBitSize)
            {
                sizeStand = false;
                Logger?.LogInvalidStructSize(parent.Name, "standard", Repair);
            }

            if (!sizeOptim)
            {
                Logger?.LogInvalidStructSize(parent.Name, "optimized", Repair);
            }

            // Type flags of zero invalidate both sizes.
            if ((ushort)part.TypeFlags == 0)
            {
                sizeStand = sizeOptim = false;
                Logger?.LogInvalidStructSize(parent.Name, "TypeFlags", Repair);
            }

            result &= offsetsStand & sizeStand & rangesResult & sizeOptim;
            // In check-only mode, or without any defect, the result is returned as is.
            if (result || !Repair)
            {
                return result;
            }

            // In repair mode the defective part is recorded and true is returned, so this struct
            // no longer makes the check fail; RepairDefectParts corrects it later.
            if (m_DefectStructParts is null)
            {
                m_DefectStructParts = new PEHashSet<XmlStructurePart>();
            }

            // For static-section structs with only size problems the root is not updated; any
            // other section, or wrong standard offsets or overlapping ranges, require it.
            if (parent.Section != Section.Static || !(offsetsStand && rangesResult))
            {
                // we cannot repair static vars of FBs
                // so update the root only if we have hope to repair,
                // on the other hand, we cannot break the root here,
                // as it will be repaired later, so, keep all nodes to repair
                // till the repairing of the root is done.
                UpdateRoot = true;
                // Make flags are also invalidated on non-classic PLCs, or whenever the standard
                // offsets are wrong.
                if (!Declaration.IsClassicPLC || !offsetsStand)
                {
                    UpdateMakeFlags = true;
                }
            }

            m_DefectStructParts.Add(part);
            return true;
        }

        /// <summary>
        /// Works out a line's element bit size and optimized plus size. Types that are neither bool
        /// nor structure TDTs keep their element size, widened from 1 to 8 bits when byte bool is
        /// supported, and a plus size of 0.
        /// </summary>
        private static void GetSizes(ILine line, ITypeDataPrivate td, out int elementBitSize,
            out int plusBitSize)
        {
            plusBitSize = 0;
            elementBitSize = (int)td.ElementBitSize;

            TypeFlags tdtFlags = td.TypeFlags;

            if (!tdtFlags.HasAny(TypeFlags.BoolTDT | TypeFlags.StructureTDT))
            {
                if (elementBitSize == 1 && line.Declaration.Features.SupportsByteBool)
                {
                    elementBitSize = 8;
                }

                return;
            }

            // Struct info is read only for unsized non-anonymous types or string types; any other
            // bool or structure TDT keeps its element size and a plus size of 0.
            if (elementBitSize == 0 && !tdtFlags.Has(TypeFlags.Anonymous)
                || tdtFlags.Has(TypeFlags.StringTDT | TypeFlags.WStringTDT))
            {
                tdtFlags = line.GetStructInfo(out elementBitSize, out plusBitSize);
            }
            else
            {
                return;
            }

            // Undefined flags from the struct info leave the sizes without rounding or padding.
            if (tdtFlags == TypeFlags.Undefined)
            {
                return;
            }

            // Library types on declarations without byte bool support are padded without the
            // ByteBoolBoolean flag.
            if (td.IsLibraryType && !line.Declaration.Features.SupportsByteBool)
            {
                tdtFlags &= ~TypeFlags.ByteBoolBoolean;
            }

            // The element size is rounded up to a word boundary and the plus size is padded
            // according to the remaining type flags.
            elementBitSize = TypeDataUtilities.RoundUpWord(elementBitSize);
            plusBitSize = CalcUtils.PadOptimizedSize(plusBitSize, tdtFlags, td);
        }
    }
}
