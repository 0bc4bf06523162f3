using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Block.Interface;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Core.Structural;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    /// <summary>
    /// check/repair tool for PLcLanguages-Databases
    ///
    /// There are currently two parts in B.I with which have similar functionality - they might be integrated in the future.
    ///
    /// 1.) this block/part that has crossdependencies to the infrastructure layer of B.I. hence it MUST be created here - it checks and repairs high level dependant parts.
    /// 2.) CommonStatics.cs for the lowlevel which could be moved to the spec platforms later and accesses just PEML Document-Objects. This code HAS TO BE
    /// accessible without references to B.I. due to the fact the it is invoked by Services depending just on 'Platform.Interfaces'-references.
    /// Each enhancement or modification has to be done in both parts for maintenance!
    /// </summary>
    internal class CheckRepairOffsetsHighLevel
    {
        private PEHashSet<XmlStructurePart> m_DefectStructParts;

        /// <summary>
        /// Cached result of <see cref="IgnoreOffsetsAfterMigration"/>.
        /// </summary>
        private bool? m_IgnoreOffsetsAfterMigration;

        /// <summary>
        /// Entry point for checking and if requested repairing offsets.
        /// </summary>
        /// <param name="decl"></param>
        /// <param name="logger"></param>
        /// <param name="repair"></param>
        public CheckRepairOffsetsHighLevel(IDeclaration decl, Logger logger, bool repair)
            : this(decl, repair)
        {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Base ctor.
        /// </summary>
        /// <param name="decl"></param>
        /// <param name="repair"></param>
        protected CheckRepairOffsetsHighLevel(IDeclaration decl, bool repair)
        {
            Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
            Repair = repair;
            ValidOffsets = true;
            UpdateRoot = UpdateMakeFlags = false;
        }

        /// <summary>
        /// The logger. Might be null.
        /// </summary>
        private Logger Logger { get; }

        /// <summary>
        /// The Repair param given on construction.
        /// </summary>
        private bool Repair { get; }

        /// <summary>
        /// Get the target interface object to check and possibly repair.
        /// </summary>
        protected IDeclaration Declaration { get; }

        /// <summary>
        /// If repairing was not invoked, this <see cref="Declaration"/> has valid offsets.
        /// </summary>
        protected bool ValidOffsets { get; set; }

        /// <summary>
        /// Controls whether the root element has to be updated. Descendants may resort this setting during CheckRepair().
        /// </summary>
        protected bool UpdateRoot { get; set; }

        /// <summary>
        /// Indicates the update of the Timestamps i.e. MakeStructure, MakeBody.
        /// </summary>
        private bool UpdateMakeFlags { get; set; }

        /// <summary>
        /// Check for any external blocks used by the current block regarding the structual priority. Outcomes are e.g. changes of the block type or the symbolic interface
        /// version at the annotation history in the PEHeader; AND corrected runtime offsets.
        /// </summary>
        protected ExternalBlockSizeState ExternalBlockSizeState { get; set; }

        /// <summary>
        /// Action just invoked in case of external block size changes. Descendants might override with extended behavior. Cf. CheckRepairExternalBlockSizes.Action.
        /// </summary>
        protected virtual Action<string, string, int, int> ExternalBlockSizeAction => Logger.LogInvalidBlockSizeAtUsage;

        /// <summary>
        /// This hook is meant invalidate the interface offsets for objects ignoring any corrections of external blocks.
        /// </summary>
        protected virtual OffsetState OffsetState => OffsetState.Invalid;

        /// <summary>
        /// Indicating migration check skipping for non block LogicObject
        /// Return true if the NextBuildLevel of the current program information is Level4 because the block is opened after migration for Project WorkflowEnhancement
        /// </summary>
        private bool IgnoreOffsetsAfterMigration => (m_IgnoreOffsetsAfterMigration ??= Declaration.PLC is var plcInfo && plcInfo.ProgramInfo != null && ProgramInformation.GetNextBuildLevel(plcInfo) == NextBuildLevel.Level4);

        /// <summary>
        /// Entry point for High-Level offset check and repair.
        /// </summary>
        /// <returns>true in case of valid offsets else false. Note a <see cref="CheckRepairResult.Repaired"/> result should tell the caller as well!</returns>
        public bool CheckRepair()
        {
            // Instance DBs, DBs, library blocks and encrypted or frozen blocks are reported as
            // valid without any check or repair.
            if (!CanCheckRepairHighLevel())
            {
                return true;
            }

            // External block sizes are checked first, so that the member checks and the repair
            // below see its resulting state.
            this.CheckExternalBlockSizes();

            // for whatever reason, e.g., encrypteed blocks, file migration'...
            if (!this.SkipMemberOffsetsCheck())
            {
                this.CheckMemberOffsets();
            }

            // Runs after the member checks because it returns early once ValidOffsets is already
            // false.
            this.CheckByteBoolSetting();
            return this.ExecuteConsequences();
        }

        ///////////////////////////////////
        // High-level methods
        ///////////////////////////////////

        private bool CanCheckRepairHighLevel()
        {
            var decl = Declaration;

            // instance DB must not be checked
            if (decl.IsInstanceDB || decl.IsLibraryBlockOrIDB)
            {
                return false;
            }

            // otherwise ExternalBlockSize check may be redundant to the block compile process, skip while compiling
            var blockLogicObject = decl.BlockLogicObject;
            if (blockLogicObject.Kind == BlockKind.DB || blockLogicObject.Kind == BlockKind.STEP7DB)
            {
                return false;
            }

            // protected or read-only
            var protection = blockLogicObject.ObjectState.ProtectionLevel;
            return protection != ProtectionLevel.Encrypted && protection != ProtectionLevel.Frozen;
        }

        private void CheckExternalBlockSizes()
        {
            var highLevel = new CheckRepairExternalBlockSizes(Declaration, ExternalBlockSizeAction);
            this.ExternalBlockSizeState = highLevel.Check();

            // The interface is considered invalid if external blocks changed their interface structurally.
            if (this.ExternalBlockSizeState != ExternalBlockSizeState.Valid && !Repair)
            {
                this.ValidOffsets = false;
            }
        }

        /// <summary>
        /// Hook before actually perforing the complex CheckMemberOffsets()
        /// </summary>
        /// <returns>true to skip the complex check, false to perform it.</returns>
        protected virtual bool SkipMemberOffsetsCheck() => Declaration.Has(InterfaceState.MigrationFile) || Declaration.CoreObject.GetIECPLExpandoData<bool>("ForceRebuildOffsets");

        /// <summary>
        /// Executes the final offset modifications as requested to bring the block into a correct state, ensuring the bussiness logic.
        /// </summary>
        protected virtual bool ExecuteConsequences()
        {
            if (!Repair)
            {
                // Without repair nothing is written; the result only reports whether all checks
                // passed.
                return ValidOffsets;
            }

            // Defect struct parts are saved before the root reset and flush, because
            // RepairDefectParts decides UpdateRoot handling and timestamps.
            RepairDefectParts();

            // perform fixing of structure and/or content as requested and update root
            if (UpdateRoot)
            {
                ((IBLBlockInterfaceInternal)this.Declaration).ResetOffsets();
            }

            // mark dirty parts and save the changes to root if needed (ResetOffsets will set RootPart.Dirty)
            Declaration.StorageManager.FlushDirtyXmlParts();

            return ValidOffsets;
        }

        /// <summary>
        /// Repairs offsets and_or elements of the blocks that are concerned.
        /// </summary>
        protected void RepairDefectParts()
        {
            // No defective struct was recorded, so no timestamps, offset state or compile state
            // are touched.
            if (m_DefectStructParts == null || m_DefectStructParts.Count == 0)
            {
                return;
            }

            var declaration = Declaration;

            // remember the old compile need before save / root handling makes it dirty anyway (because new type version etc.)
            var oldCompileNeed = CompileNeededFor.None;

            // Only a complete compile need, or an interface need inside a type library, is
            // remembered to be restored after saving.
            if (declaration.BlockLogicObject.CompileState == CompileNeededFor.Complete ||
                (declaration.BlockLogicObject.CompileState == CompileNeededFor.Interface && declaration.CoreObject.IsInsideTypeLibrary()))
            {
                oldCompileNeed = declaration.BlockLogicObject.CompileState;
            }

            var timestamps = declaration.IsPlusPLC ? Timestamps.MakeBodyS7Plus | Timestamps.MakeStructureS7Plus : Timestamps.None;   // fix for IECPL-5297

            if (UpdateRoot)
            {
                if (!declaration.CoreObject.IsInsideTypeLibrary())
                {
                    // fix for FB / FC whose interface is consistent and might have just Version=0, therefore the block could appear with no VersionControl-element...
                    VersionElementWorkflowHandler.Instance.GetFreeVersionElement(declaration.StorageManager);
                }

                // #135192, IECPL-5241 - updating the following timestamps is needed to update the select box at header changes during the header check
                // BE AWARE: in any case - external or not the Structure MUST be updated! The following may miss basic job changes if not made here!
                timestamps |= Timestamps.MakeBody | Timestamps.MakeStructure;
            }

            // The offset state is switched for the part saves only and set back to Valid before
            // the root update below.
            declaration.StorageManager.OffsetState = OffsetState;

            foreach (var structPart in m_DefectStructParts)
            {
                // first invalidate all offsets
                structPart.ResetOffsets(false);

                // save and reset values directly: note: don't move to save-pass! would affect other root-elements as in KHP for equal datatypes - has to be done in the compile-process (which datatypes to update)
                structPart.Save();
            }

            // set to valid for Root-Update below,
            // programmer may have turned off offset-checks, but he wants these checks in the compiler
            declaration.StorageManager.OffsetState = OffsetState.Valid;

            // this affects the block StoragePart!
            declaration.BlockTimestamps.Set(timestamps);

            if (UpdateMakeFlags)
            {
                declaration.BlockLogicObject.BuildInfo.SetMakeBody(false);
            }

            var updateRoot = UpdateRoot;

            // Saving may mark the block up to date; the remembered compile need is put back and
            // the root attributes must be refreshed.
            if (oldCompileNeed != CompileNeededFor.None && declaration.BlockLogicObject.CompileState == CompileNeededFor.UpToDate)
            {
                declaration.BlockLogicObject.CompileState = oldCompileNeed;

                // In case of external Dependecies we can not guarantee this interface - so mark the interface attributes unconstant
                updateRoot = true;
            }

            // in case of external block size changes
            if (updateRoot)
            {
                var iefRootCo = (declaration).RootPart.PartCoreObject;
                // Interface version attributes are rewritten only when the root is currently
                // flagged constant.
                if (iefRootCo.GetCoreAttributes().IsConstant)
                {
                    VersionElementWorkflowHandler.Instance.SetBlockAttributesToInterfaceVersionRoot(declaration.CoreObject, iefRootCo, true, "");
                }
            }
        }

        ///////////////////////////////////
        // low-level (XmlParts) methods
        ///////////////////////////////////

        private void CheckMemberOffsets()
        {
            var decl = Declaration;
            // Blocks without offsets have nothing to compare, so validity is left as set by
            // earlier checks.
            if (!decl.HasOffsets)
            {
                return;
            }

            var offsetsValid = true;

            switch (decl.BlockTypeFamily)
            {
                case BlockTypeFamily.Udt:

                    offsetsValid &= CheckUdtOffsets();
                    break;

                case BlockTypeFamily.Db:

                    offsetsValid &= CheckParameterSectionOffsets(decl);
                    offsetsValid &= CheckTempSection();
                    break;

                case BlockTypeFamily.Fb:
                case BlockTypeFamily.FMigrFB:
                case BlockTypeFamily.FSFB:

                    offsetsValid &= CheckSectionOffsets();
                    break;

                case BlockTypeFamily.Fc:

                    offsetsValid &= CheckSectionOffsets();
                    offsetsValid &= CheckTempSection();
                    break;

                default:
                    break;
            }

            // AND keeps an earlier invalid state from the external block size check.
            this.ValidOffsets &= offsetsValid;
        }

        private bool CheckParameterSectionOffsets(IDeclaration decl)
        {
            var ret = true;

            foreach (var line in Utilities.EnumerateParamSectionLines(decl).AsEnumerable())
            {
                // Plain structs are checked member by member; other lines are only checked for an
                // unset offset.
                ret &= line.TypeData.IsPlainStruct() ? DoCheckOffsetsOfStruct(line) : CheckLineOffsets(line, decl.SymbolicAccessOnly);
            }

            return ret;
        }

        private static bool CheckLineOffsets(ILine line, bool optimized)
        {
            var offset = optimized ? line.OptimizedOffset : line.StandardOffset;
            // Int32.MinValue marks an offset that was never calculated.
            return offset != Int32.MinValue;
        }

        private void CheckByteBoolSetting()
        {
            if (!ValidOffsets)
            {
                return;
            }

            var decl = Declaration;

            if (decl.Has(InterfaceState.MigrationFile))
            {
                // this is an encrypted block - it can not have information regarding byte/bool-support (mixed old/new KDB code) - just compile
                return;
            }
            else if (decl.BlockType == BlockClass.ObjectDb || decl.BlockType == BlockClass.StructDb)
            {
                // for these types (with no PEML-header) the setting can never change
                return;
            }

            var root = decl.RootPart;
            if (!root.Has(InterfaceContext.BoolInDB))
            {
                return;
            }
            else if (decl.Features.SupportsByteBool)
            {
                // BOOLs allowed in DBs - #137985: is used globally - shoult it not be corrected for DB only?
                Logger?.LogInvalidOffsetSetting(decl.Name, "HasByteBool", Repair);

                if (Repair)
                {
                    // PEMLs returns "TRUE"/"HasByteBool" up to now just for NewStyle, but the offsets are aligned to the word borders
                    root.VersionData.Context &= ~InterfaceContext.BoolInDB;
                }
                else
                {
                    ValidOffsets = false;
                }
            }
            else if (decl.HasOffsets && Utilities.Has(root.TypeFlags, TypeFlags.WordAligned))
            {
                // check whether the offsets are set to byte alignment where not possible because of byte/bool...
                Logger?.LogInvalidOffsetSetting(decl.Name, "HasByteBool", Repair);

                if (!Repair)
                {
                    ValidOffsets = false;
                }
                else
                {
                    // clear all offset values
                    root.PartData.OffsetInfo = default(OffsetInfo);

                    // just to be sure reset the offsets information on the member level too
                    ((IBLBlockInterfaceInternal)decl).ResetOffsets();

                    // offsets will be aligned on compile time
                    var iecpl = decl.BlockLogicObject;
                    iecpl.BuildInfo.CompileState = CompileArtefacts.Interface;
                }
            }
        }

        private bool CheckUdtOffsets()
        {
            // The sentinels keep CheckOffsetRange's neighbour lookup inside bounds; -1 as lower
            // end lets a member start at offset 0.
            var chkSortedList = new SortedList<int, int> { { -1, -1 }, { Int32.MaxValue, 0 } };

            var view = Declaration.CreateStructuralView(ViewElements.Everything);
            var langUdtMemLayout = (UDTMemoryLayout)view.BlockMemoryLayout.Datatype;

            var retVal = true;

            foreach (var member in view)
            {
                retVal &= DoCheckOffsetsOfStruct(member.GetLine());

                var memLayout = member.MemoryLayout.Member;
                var line = member.GetLine();
                int minTcomSizeInBits, plusSize;
                var td = line.TypeData;
                // Structures, arrays of structures and string arrays take their sizes from the
                // struct info; an array's optimized size is its element size times all dimensions.
                if (td.IsStructured() || (td.IsArray && (td.ElementType.IsStructured() || td.IsAnyString)))
                {
                    CalcUtils.GetStructInfo(line, out minTcomSizeInBits, out plusSize);

                    // Check whether the language layouter is right regarding the tcom size of the structured member or array
                    // which must be consistent to the offsets for arrays as well, see UDTNameInVarNameCheck_TCom, and UDTNameInVarNameCheck_TCom02
                    if (td.IsArray)
                    {
                        minTcomSizeInBits = memLayout.TComSize;
                        plusSize = (int)TypeDataUtilities.CalcArrayBitSize(td.ArrayDimensions, (uint)plusSize, false);
                    }
                }
                else
                {
                    minTcomSizeInBits = memLayout.TComSize;
                    plusSize = memLayout.BitSize;
                }

                // Check whether the language layouter is right regarding the tcom size
                retVal &= CheckMemberOffset(line.Name, line.StandardOffset + minTcomSizeInBits, langUdtMemLayout.TComSize, "TCom");
                // The TCom check reports line.Name but this check member.Name; both name the same
                // member in the log.
                retVal &= CheckMemberOffset(member.Name, line.OptimizedOffset + plusSize, langUdtMemLayout.NenaBitsize, "Nena");

                // Ensure that no byte or bit offsets are overlapping
                if (!CheckOffsetRange(line.OptimizedOffset, plusSize, chkSortedList))
                {
                    retVal = false;
                    Logger?.LogAmbiguousOffsets(line.Name, line.OptimizedOffset, plusSize);
                }
            }

            return retVal;
        }

        private bool CheckTempSection()
        {
            var chkSortedList = new SortedList<int, int> { { -1, -1 }, { Int32.MaxValue, 0 } };

            var view = Declaration.CreateStructuralView(ViewElements.TempSection);
            var langUdtMemLayout = view.BlockMemoryLayout.LocalStack;
            var retVal = true;

            foreach (var member in view)
            {
                var line = member.GetLine();
                retVal &= DoCheckOffsetsOfStruct(line);

                // Overlay members share memory with another member, so they are not checked for
                // size or overlap.
                if (member.IsOverlayMember)
                {
                    continue;
                }
                else if (line.StandardOffset == Int32.MinValue)
                {
                    // An uncalculated temp offset makes the section invalid without being logged.
                    retVal = false;
                    continue;
                }

                var memLayout = member.MemoryLayout.Member;
                if (memLayout == null || memLayout.ParameterAccess != ParameterAccess.Temp)
                {
                    continue;
                }

                var offset = memLayout.AbsoluteOffset;
                var bitsize = memLayout.BitSize;

                // Check whether the language layouter is right regarding the sizes
                retVal &= CheckMemberOffset(member.Name, offset + bitsize, langUdtMemLayout.LocalStackUnpaddedSize, "LStack");

                if (!CheckOffsetRange(offset, bitsize, chkSortedList))
                {
                    retVal = false;
                    Logger?.LogAmbiguousOffsets(member.Name, offset, bitsize, "LStack");
                }
            }

            return retVal;
        }

        private bool CheckSectionOffsets()
        {
            var chkSortedListClassic = new SortedList<int, int> { { -1, -1 }, { Int32.MaxValue, 0 } };
            // The retain and volatile lists are copies, not shared instances, so each memory area
            // is checked for overlaps on its own.
            var chkSortedListRetain = new SortedList<int, int>(chkSortedListClassic);
            var chkSortedListVolatile = new SortedList<int, int>(chkSortedListClassic);

            var decl = Declaration;

            if (decl.IsPlusPLC)
            {
                switch (decl.BlockTypeFamily)
                {
                    // we don't want this area ending up inside the static area because of TReSa offset correcting (#154569) but it can just be invalid because of the domain knowledge. So in any case safeguard the first 32bits.
                    case BlockTypeFamily.Fc:
                    case BlockTypeFamily.FSFB:
                    case BlockTypeFamily.FMigrFB:
                        // Reserving bits 0..32 makes any volatile member placed in the first 32
                        // bits fail the overlap check for these block families on Plus PLCs.
                        chkSortedListVolatile.Add(0, 32);
                        break;

                    default:
                        break;
                }
            }

            // exceptional case 1: library content is stored for i.e. project
            var insideLibrary = decl.CoreObject.IsInsideMasterCopies();

            // exceptional case 2: TypeLibrary content can be modified by EM-CLI/VAdevs and is used for other project
            var typelibraryEntry = decl.IsPlusPLC && decl.CoreObject.IsInsideTypeLibrary();

            // exceptional case 3: some aggregated Fbs are currently are stored in a way that they don't have properly setup offsets...
            var forceRebuildOffsets = decl.IsFailsafe || decl.CoreObject.GetIECPLExpandoData<bool>("ForceRebuildOffsets") || (decl.BlockLogicObject as IBlock).IsKhpBeforeV14();

            var checkSuccess = true;

            ////////////////////
            // get super smart layout and check offset validity
            var view = decl.CreateStructuralView(ViewElements.StaticSection | ViewElements.RetainSection | ViewElements.Block);
            var langFbMemLayout = view.BlockMemoryLayout.Block;

            var extensionMemoryCheckSuccess = true;
            // The block's volatile size is where extension memory is measured back from; with no
            // volatile area there is nothing to overlap.
            int extensionMemoryStartOffset = langFbMemLayout.VolatileAreaSize;
            if (extensionMemoryStartOffset > 0)
            {
                extensionMemoryCheckSuccess &= this.IsBlockSizeAreaOverlapWithExtensionMemoryValid( extensionMemoryStartOffset);
            }

            foreach (var member in view)
            {
                checkSuccess &= DoCheckOffsetsOfStruct(member.GetLine());

                if (member.IsOverlayMember)
                {
                    continue;
                }

                var memoryLayout = member.MemoryLayout;
                if (memoryLayout.Member != null)
                {
                    // instance DBs of Fs, OBs etc. does not have the TCom-area anymore
                    if (insideLibrary && member.TypeData.Kind == TypeDataKind.AbstractMember)
                    {
                        // For abstract members inside master copies all size and overlap checks
                        // are skipped.
                        continue;
                    }

                    // Check whether the language layouter is right regarding the TCom size
                    var plainMemberLayout = memoryLayout.Member;
                    var td = member.TypeData;
                    // Members of unknown operand type are not held to the TCom size, but still to
                    // the optimized size and overlap checks.
                    if(td.OperandType != TypeClass.Unknown)
                    { 
                        checkSuccess &= CheckMemberOffset(member.Name, plainMemberLayout.TComOffset + plainMemberLayout.TComSize, langFbMemLayout.TComSize, "TCom");
                    }
                    // Check whether OptimizedOffset + SizeWithPlus is greater then minimum blocklayout. AND Check whether word offset + SizeWithPlus is greater then minimum blocklayout. (Only for DB and UDT.)
                    checkSuccess &= CheckMemberPlusOffset(member, plainMemberLayout, langFbMemLayout);

                    // Check whether range of member overlaps with other static segments of block size (expect parameter and pid defined in static-part because of overwriteing)
                    SortedList<int, int> chkSortedList;
                    var memberStartOffset = plainMemberLayout.AbsoluteOffset;
                    var memberBitSize = plainMemberLayout.BitSize;

                    switch (plainMemberLayout.Remanence)
                    {
                        case ParameterArea.Classic:
                            chkSortedList = chkSortedListClassic;
                            break;
                        case ParameterArea.Remanent:
                            chkSortedList = chkSortedListRetain;
                            break;
                        case ParameterArea.Volatile:
                            chkSortedList = chkSortedListVolatile;
                            break;
                        default:
                            // Members with any other remanence are skipped entirely, including the
                            // extension memory check below.
                            continue;
                    }

                    if (!CheckOffsetRange(memberStartOffset, memberBitSize, chkSortedList))
                    {
                        checkSuccess = false;
                        Logger?.LogAmbiguousOffsets(member.Name, memberStartOffset, memberBitSize, plainMemberLayout.Remanence.ToString());
                    }

                    if (plainMemberLayout.Remanence == ParameterArea.Volatile)
                    {
                        // After the first extension memory conflict no further members are checked
                        // against it, so it is logged only once.
                        if(extensionMemoryCheckSuccess)
                        { extensionMemoryCheckSuccess &= this.IsMemberSizeAreaOverlapWithExtensionMemoryValid(memberStartOffset, memberBitSize, extensionMemoryStartOffset);}
                    }
                }
                else if (memoryLayout.MultiFB != null)
                {
                    // TypeLibrary entries with instances are completly useless and might never have a consistent interface - which typically does not hurt at all
                    if (typelibraryEntry)
                    {
                        var storageManager = member.GetLine()?.ChildrenPart as IXmlPartRoot;
                        // Typelibrary multi-instances whose children are user parameterized are
                        // not checked at all.
                        if (storageManager != null && storageManager.VersionData.Context.Has(InterfaceContext.UserParameterized))
                        {
                            continue;
                        }
                    }

                    var multiFb = memoryLayout.MultiFB;

                    // Check whether offsets for each memory segment do not exceed block layout and whether offsets overlap other memory segments
                    checkSuccess &= this.CheckMultiInstanceOffsets(member, multiFb, langFbMemLayout, forceRebuildOffsets);

                    // Areas of size 0 are not registered, since a zero range placed at an existing
                    // start would be reported as overlapping.
                    if (multiFb.ClassicAreaSize > 0 && !CheckOffsetRange(multiFb.StartOfClassicArea, multiFb.ClassicAreaSize, chkSortedListClassic))
                    {
                        checkSuccess = false;
                        Logger?.LogAmbiguousOffsets(member.Name, multiFb.StartOfClassicArea, multiFb.ClassicAreaSize, "Classic");
                    }

                    if (multiFb.RetainAreaSize > 0 && !CheckOffsetRange(multiFb.StartOfRetainArea, multiFb.RetainAreaSize, chkSortedListRetain))
                    {
                        checkSuccess = false;
                        Logger?.LogAmbiguousOffsets(member.Name, multiFb.StartOfRetainArea, multiFb.RetainAreaSize, "Retain");
                    }

                    if (multiFb.VolatileAreaSize > 0 && !CheckOffsetRange(multiFb.StartOfVolatileArea, multiFb.VolatileAreaSize, chkSortedListVolatile))
                    {
                        checkSuccess = false;
                        Logger?.LogAmbiguousOffsets(member.Name, multiFb.StartOfVolatileArea, multiFb.VolatileAreaSize, "Volatile");
                    }
                }
            }

            return checkSuccess & extensionMemoryCheckSuccess;
        }

        /// <summary>
        /// Checks whether the memory segments "BlockStartOfExtensionMemory" - "BlockStartOfExtensonMemory" overlap with block volatile size (#206733).
        /// </summary>
        /// <param name="blockVolatileAreaSize">The block volatile area size.</param>
        /// <returns></returns>
        private bool IsBlockSizeAreaOverlapWithExtensionMemoryValid(int blockVolatileAreaSize)
        {
            int extensionMemoryBitSize = this.GetExtensionMemoryBitSize();
            if (extensionMemoryBitSize < 0) { return true; }       // no extension memory
            if (extensionMemoryBitSize <= blockVolatileAreaSize) { return true; }   // no overlap at all

            // The extension memory occupies the last bits of the volatile area. Example: volatile
            // 256 bits, extension 64 bits gives start 192; this branch is only reached when the
            // extension is bigger than the area, so the start is negative.
            int blockRangeStartOffset = blockVolatileAreaSize - extensionMemoryBitSize;
            this.Logger?.LogAmbiguousOffsets("ExtensionMemory", blockRangeStartOffset, extensionMemoryBitSize, "Volatile");

            return false;
        }

        /// <summary>
        /// Checks whether the memory segment "MemberRangeStart" - "MemoryRange" overlaps with "BlockStartOfExtensonMemory" - "BlockVolatileAreaSize".
        /// </summary>
        /// <param name="memberStartOfVolatileArea">The member volatile area start.</param>
        /// <param name="memberVolatileAreaSize">The member volatile area size.</param>
        /// <param name="blockVolatileAreaSize">The block volatile area size.</param>
        /// <returns>true if the member range does not overlap the extension memory</returns>
        private bool IsMemberSizeAreaOverlapWithExtensionMemoryValid(int memberStartOfVolatileArea, int memberVolatileAreaSize, int blockVolatileAreaSize)
        {
            int extensionMemoryBitSize = this.GetExtensionMemoryBitSize();
            if (extensionMemoryBitSize < 0) { return true;  }       // no extension memory

            // Example: volatile 256, extension 64 gives 192; a member at 160 with 32 bits ends at
            // 192 and passes, one bit more fails.
            int blockRangeStartOffset = blockVolatileAreaSize - extensionMemoryBitSize;

            int memberRangeEndOffset = memberStartOfVolatileArea + memberVolatileAreaSize;
            if (memberRangeEndOffset <= blockRangeStartOffset) {return true;}   // no overlap at all

            this.Logger?.LogAmbiguousOffsets("ExtensionMemory", blockRangeStartOffset, extensionMemoryBitSize, "Volatile");
            return false;
        }

        /// <summary>
        /// Enbetts the domin logic and get the ExtensionMemory size in bits
        /// </summary>
        /// <returns> -1 means the extension memory may not exist at all</returns>
        private int GetExtensionMemoryBitSize()
        {
            var decl = Declaration;
            if (decl.Has(InterfaceState.Encrypted))
            {
                // Block is encrypted
                return -1;
            }

            if (!decl.SymbolicAccessOnly)
            {
                return -1;
            }

            var extMemManager = decl.StorageManager.GetExtensionMemoryManager(true);
            if (extMemManager == null)
            {
                return -1;
            }

            // The manager reports the size in bytes; all offsets here are in bits.
            int extensionMemoryBitSize = extMemManager.VolatileSize * 8;
            return extensionMemoryBitSize;
        }

        /// <summary>
        /// Check whether offset of multi instance db doesn't overlap multi instance db segment of other members.
        /// </summary>
        /// <param name="member">The current member.</param>
        /// <param name="multiFb">The current member's layout.</param>
        /// <param name="blockSizes">The block layout.</param>
        /// <param name="ignoreTCom">
        ///     true if the optimized offsets of TCom entries do not check; for the default case it's false.
        /// </param>
        /// <returns>true for valid offsets otherwise false</returns>
        private bool CheckMultiInstanceOffsets(IMember member, IMultiFBLayout multiFb, IBlockLayout blockSizes, bool ignoreTCom)
        {
            var success = CheckMemberOffset(member.Name, multiFb.StartOfClassicArea + multiFb.ClassicAreaSize, blockSizes.ClassicAreaSize, ParameterArea.Classic.ToString());
            success &= CheckMemberOffset(member.Name, multiFb.StartOfRetainArea + multiFb.RetainAreaSize, blockSizes.RetainAreaSize, ParameterArea.Remanent.ToString());
            success &= CheckMemberOffset(member.Name, multiFb.StartOfVolatileArea + multiFb.VolatileAreaSize, blockSizes.VolatileAreaSize, ParameterArea.Volatile.ToString());

            if (!ignoreTCom)
            {
                // forceRebuildOffsets from the caller switches off only the TCom bound; classic,
                // retain and volatile bounds are always checked.
                success &= CheckMemberOffset(member.Name, multiFb.TComOffset + multiFb.TComSize, blockSizes.TComSize, "TCom");
            }

            return success;
        }

        /// <summary>
        /// Compare member size with the block size
        /// </summary>
        /// <param name="member">The current member.</param>
        /// <param name="mml">Layouter memories for member</param>
        /// <param name="blockSizes">Layouter memories block</param>
        /// <returns>Returns: true if the member layout size is smaller than the blocklayout size.</returns>
        private bool CheckMemberPlusOffset(IMember member, IMemberLayout mml, IBlockLayout blockSizes)
        {
            int optimizedXXSize;
            // Input, output, in/out and return members have no optimized block area to compare
            // against and always pass here.
            if (!TryGetOptimizedBlockSize(blockSizes, mml, out optimizedXXSize))
            {
                return true;
            }

            return CheckMemberOffset(member.Name, mml.AbsoluteOffset + mml.BitSize, optimizedXXSize, mml.Remanence.ToString());
        }

        private bool CheckMemberOffset(string memberName, int memberSize, int blockSize, string memoryArea)
        {
            // A member that ends exactly on the block size fits; only the end offset is compared,
            // never the start.
            if (memberSize <= blockSize)
            {
                return true;
            }

            // After migration to build level 4 oversized members are accepted without logging; the
            // value is evaluated once and cached.
            if (this.IgnoreOffsetsAfterMigration)
            {
                return true;
            }

            Logger?.LogInvalidOffset(memberName, memoryArea);
            return false;
        }

        private static bool TryGetOptimizedBlockSize(IBlockLayout blockSizes, IMemberLayout mml, out int optimizedBlockSize)
        {
            switch (mml.Remanence)
            {
                case ParameterArea.Classic:
                    optimizedBlockSize = blockSizes.ClassicAreaSize;
                    break;

                case ParameterArea.Remanent:
                    optimizedBlockSize = blockSizes.RetainAreaSize;
                    break;

                case ParameterArea.Volatile:
                    optimizedBlockSize = blockSizes.VolatileAreaSize;
                    break;

                case ParameterArea.InputOutput:
                {
                    if (mml.ParameterAccess == ParameterAccess.Temp)
                    {
                        optimizedBlockSize = blockSizes.LocalStackUnpaddedSize;
                        return true;
                    }
                    else if (mml.ParameterAccess == ParameterAccess.InOut || mml.ParameterAccess == ParameterAccess.Input ||
                        mml.ParameterAccess == ParameterAccess.Output || mml.ParameterAccess == ParameterAccess.Return)
                    {
                        optimizedBlockSize = 0;
                        return false;
                    }

                    // Any remanence or access not listed throws rather than silently passing the
                    // check.
                    throw new NotSupportedException("unknown remanence");
                }

                default:
                    throw new NotSupportedException("unknown remanence");
            }

            return true;
        }

        /// <summary>
        /// Checking whether the range of locale offset overlaps.
        /// </summary>
        /// <param name="minOffset">The min offset.</param>
        /// <param name="plusBitSize">Size of the plus bit.</param>
        /// <param name="rangeList">The range list.</param>
        /// <returns></returns>
        private static bool CheckOffsetRange(int minOffset, int plusBitSize, SortedList<int, int> rangeList)
        {
            // The interval end is exclusive: a member at 8 with size 8 covers [8,16), so a
            // neighbour starting at 16 does not overlap it.
            var maxOffset = minOffset + plusBitSize;
            // The list always holds the sentinels (-1,-1) and (Int32.MaxValue,0); the search
            // starts at the last real range and walks down to the one whose start is not above
            // minOffset, stopping at the low sentinel at index 0.
            var lookupIndex = rangeList.Count - 2;

            while (lookupIndex > 0 && rangeList.ElementAt(lookupIndex).Key > minOffset)
            {
                --lookupIndex;
            }

            var lowerValue = rangeList.ElementAt(lookupIndex);
            var higherValue = rangeList.ElementAt(lookupIndex + 1);

            // Disjoint from both neighbours: insert as a new range. Example: with [0,8) stored,
            // adding 16..24 leaves a gap and becomes its own entry.
            if (lowerValue.Value < minOffset && higherValue.Key > maxOffset)
            {
                rangeList.Add(minOffset, maxOffset);
                return true;
            }
            else if (lowerValue.Value == minOffset && higherValue.Key > maxOffset)
            {
                rangeList[lowerValue.Key] = maxOffset;
                return true;
            }
            else if (lowerValue.Value < minOffset && higherValue.Key == maxOffset)
            {
                maxOffset = rangeList[maxOffset];
                rangeList.Remove(higherValue.Key);
                rangeList.Add(minOffset, maxOffset);
                return true;
            }
            else if (lowerValue.Value == minOffset && higherValue.Key == maxOffset)
            {
                minOffset = lowerValue.Key;
                maxOffset = higherValue.Value;
                rangeList.Remove(lowerValue.Key);
                rangeList.Remove(higherValue.Key);
                rangeList.Add(minOffset, maxOffset);
                return true;
            }

            // Any other case means the new range touches or overlaps a stored one, including a
            // zero-size range on an existing start; nothing is added.
            return false;
        }

        /// <summary>
        /// Perform the check and compare standard offset, optimized offset and size of structs.
        /// Recursevly check optimized offsets of the children in structures, with regards to alignment.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        private bool DoCheckOffsetsOfStruct(ILineContainer parent)
        {
            // Only lines with a struct children part are checked; sections are containers, not
            // structs.
            if(!(parent.ChildrenPart is XmlStructurePart root) || parent.IsSection)
            {
                //parent is not a struct or doesn't have a children part, or is a section container 
                //--> Nothing to check
                return true;
            }

            var isAlignmentValid = true;
            var isStandardSizeValid = true;
            var isOptimizedSizeValid = true;

            var structSize = root.OptimizedBitSize; //should be zero for unknown/struct-missing/struct-audit
            // A zero optimized size stands for unknown or missing structs: any member then fits in
            // size, but the size check fails unless the struct is empty.
            if(structSize == 0)
            {
                structSize = Int32.MaxValue;
                isOptimizedSizeValid = root.TotalMemberCount == 0;      //unknown/struct-audit are maximumly sized but could still fit
            }
            
            var chkSortedList = new SortedList<int, int> { { -1, -1 }, { Int32.MaxValue, 0 } };
            var totalStandardSize = 0;
            var isOptimizationValid = true;
            var needToPerformOptRecalculations = true;

            foreach (var line in root.LineCollection)    
            {
                // Children are checked first, so nested defect parts are recorded before their
                // parents.
                isAlignmentValid &= this.DoCheckOffsetsOfStruct(line);
                
                var td = line.TypeData;
                int elementBitSize, plusBitSize;
                GetSizes(line, td, out elementBitSize, out plusBitSize); // standard size is always with plus (for String PlusSize = (Length+1)*8, for Arrays PlusSize = for each dimension (Size-LowerBound)*ElementSize)
                // The expected standard offset is accumulated over the members in order; a
                // mismatch means the optimized offsets can't be recalculated from them.
                var newStandardOffset = NewOffsetCalculator.CalcStandardOffset(ref totalStandardSize, td, elementBitSize, ref plusBitSize); // LogicalOffset + (OptimizedSize/ElementSize)

                isOptimizedSizeValid &= this.CheckMemberOffset(line.Name, line.OptimizedOffset + plusBitSize, structSize, "optimized");

                if (newStandardOffset != line.StandardOffset)
                { 
                    needToPerformOptRecalculations = false;
                    Logger?.LogInvalidOffset(line.Name, "standard");
                }
                if (!CheckOffsetRange(line.OptimizedOffset, plusBitSize, chkSortedList))
                {
                    isOptimizationValid = false;
                    Logger?.LogAmbiguousOffsets(line.Name, line.OptimizedOffset, plusBitSize, "optimized");
                }
            }

            if (totalStandardSize > root.StandardBitSize)
            {
                isStandardSizeValid = false;
                Logger?.LogInvalidStructSize(parent.Name, "standard", Repair);
            }
            if (!isOptimizedSizeValid)
            {
                Logger?.LogInvalidStructSize(parent.Name, "optimized", Repair);
            }
            // Structs with no type flags are always recalculated, whatever their offsets are.
            if(root.TypeFlags == 0) 
            { //clear flags most likely because of *very* old interfaces - recalculate regardless of offset changes
                isStandardSizeValid = false;
                isOptimizedSizeValid = false;
                Logger?.LogInvalidStructSize(parent.Name, "TypeFlags", Repair);
            }
            var valid = isAlignmentValid && needToPerformOptRecalculations && isStandardSizeValid && isOptimizationValid && isOptimizedSizeValid;

            // Without repair the real result is returned; with repair the struct is recorded and
            // reported as valid, since it is fixed later.
            if (valid || !this.Repair)
            {
                return valid;
            }

            //Structure has some errors and is repairable
            // remember broken structures as we want to repair them after the section checks
            if (this.m_DefectStructParts == null)
            {
                this.m_DefectStructParts = new PEHashSet<XmlStructurePart>();
            }
            
            // Temp-section structs whose only defect is a size are repaired without updating the
            // root.
            if (parent.Section != Model.Idents.Section.AbstractTempSection || !(needToPerformOptRecalculations && isOptimizationValid))
            {
                this.UpdateRoot = true; // force update offset attribute
            
                if (!Declaration.IsClassicPLC || !needToPerformOptRecalculations)
                {
                    this.UpdateMakeFlags = true;
                }
            }
            
            m_DefectStructParts.Add(root);
            
            // Returns true so the repaired struct does not mark the whole declaration invalid.
            return true;
        }

        /// <summary>
        /// In IEC-block-interfaces strings are handled like structures to address the core entry correctly. @see <see cref="DoCheckOffsetsOfStruct"/>
        /// However they have to be treated like primitive types in the offset calculations (i.e. no additional plus-statements) to count their size properly.
        /// For historical reasons (and differences according IEC and ST string sizes) the string length is also increase by one byte, i.e. 254+1.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="td"></param>
        /// <param name="elementBitSize">the byte count of the primitive element i.e. uint=16 </param>
        /// <param name="plusBitSize">bitsize to be added (by update)</param>
        private static void GetSizes(ILine line, ITypeDataPrivate td, out int elementBitSize, out int plusBitSize)
        {
            plusBitSize = 0;
            elementBitSize = (int)td.ElementBitSize; // still without TypeFlags byte-bool support info yet

            var flags = td.TypeFlags;

            // nothing to care for primitives
            if (!flags.HasAny(TypeFlags.IsStructuredMask))
            {
                // for none division TypeSystems (standalone, DB)
                if (elementBitSize == 1 && line.Declaration.Features.SupportsByteBool)
                {
                    elementBitSize = 8;
                }

                return;
            }

            // check if offset calculations are required, migration files with saves sizes are considered valid here (XS: IECPL-4654)
            else if ((elementBitSize != 0 || flags.Has(TypeFlags.IsMigrated)) && !flags.Has(TypeFlags.RecalculateMask))
            {
                return;
            }

            flags = CalcUtils.GetStructInfo(line, out elementBitSize, out plusBitSize);
            // Without struct info flags the sizes from GetStructInfo are used unpadded.
            if (flags == 0)
            {
                return;
            }

            // #174596: Arrays holding Bool shall not be optimized to 1 bit (libraries should be updated) even in non Plus, they can require their full byte size, too
            if (td.IsLibraryType && !line.Declaration.Features.SupportsByteBool)
                {
                    flags &= ~TypeFlags.WordAligned;
                }

            // Rounding comes after the struct info, so the padding below sees the word-rounded
            // element size.
            elementBitSize = TypeDataUtilities.RoundUpWord(elementBitSize); // after tcom calc for PlusPLC
            plusBitSize = CalcUtils.PadOptimizedSize(plusBitSize, flags, td); // finally, consider padding for all members (except: plus-Strings with varying lengths)
        }
    }
}
