/*
 * Selects, runs and publishes offset calculations for block interfaces. The two Create overloads
 * map either a root part or a nested structure part to a concrete calculator or to the shared
 * no-op calculator. They decide from the declaration's family, the storage context and the active
 * mode, with ShouldCalcOffsets gating calculations that are not forced. CalculateOffsets is the
 * declaration-level entry point: it decides whether to reset, runs Calculate on the root, and then
 * compares CRCs captured before and after to pick the timestamps PublishOffset sets, or to report
 * errors. Every calculator is driven through Prepare, then HandleLine per line, then
 * FinalizeAndStoreOffsets, with ResetRootCalculator run afterwards.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    using System;
    using System.Linq;
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.Common;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    internal class OffsetCalculatorFactory : IOffsetCalculatorFactory
    {
        /// <summary>
        /// Sentinel meaning no previous CRC was captured; CalculateOffsets then publishes without
        /// structure or temp-section timestamps.
        /// </summary>
        internal const uint InvalidCRC = uint.MaxValue;
        /// <summary>
        /// Timestamps handed to PublishOffset when the root storage CRC differs from the one
        /// captured before recalculation.
        /// </summary>
        private const Timestamps s_StructureModified = (Timestamps)445;
        /// <summary>
        /// Timestamps handed to PublishOffset when only the temp section CRC changed.
        /// </summary>
        private const Timestamps s_TempSectionModified = (Timestamps)389;

        /// <summary>
        /// Private, so the only instance is the one exposed by Instance.
        /// </summary>
        private OffsetCalculatorFactory()
        {
        }

        public static IOffsetCalculatorFactory Instance { get; } = new OffsetCalculatorFactory();

        /// <summary>
        /// Returns the no-op calculator while saving without calculation and for non-root block
        /// parts; non-root parts that are neither block nor datatype parts throw. With
        /// calculateRoot set, as Calculate(root) passes, the ShouldCalcOffsets gate is skipped and
        /// functions plus some Plus PLC blocks become eligible.
        /// </summary>
        public INewOffsetCalculation Create(IXmlPartRoot rootPart, bool calculateRoot = false)
        {
            if (OffsetStorage.SavingWithoutCalc)
            {
                return OffsetCalculatorBase.NoOpInstance;
            }

            if (!rootPart.IsRootPart)
            {
                if (rootPart is XmlBlockPart)
                {
                    return OffsetCalculatorBase.NoOpInstance;
                }

                if (!(rootPart is XmlDatatypePart))
                {
                    throw new BlockInterfaceException("Cannot calc offsets for an external type: " + rootPart);
                }
            }

            IDeclaration declaration = rootPart.Declaration;

            // During system library creation only UDTs get a calculator, and they continue into
            // the normal selection below.
            if (BlockInterfaceContext.IsCreateSysLibActive)
            {
                if (declaration.BlockType != BlockClass.Udt)
                {
                    return OffsetCalculatorBase.NoOpInstance;
                }
            }
            else if (declaration.IsFixedMemoryLayout)
            {
                // Fixed-layout declarations use library calculators regardless of calculateRoot or
                // offset state; any other family throws.
                switch (declaration.BlockTypeFamily)
                {
                    case BlockTypeFamily.DataType:
                        return new LibraryStructuralOffsetCalculator(rootPart);
                    case BlockTypeFamily.LogicBlock:
                    case BlockTypeFamily.Function:
                        return new LibraryBlockOffsetCalculator(rootPart);
                    default:
                        throw new NotSupportedException(declaration + ": no offset calculation supported.");
                }
            }

            if (!calculateRoot && !this.ShouldCalcOffsets(rootPart))
            {
                // This is a fix for dangling versions: if (by mistake) - at one point in the past - the offsets were calculated for this child,
                // and the offset calculation failed, we have to erase the offsets.

                // Fix for CORE-95754: Offsets of instances are not calculated in case of TEMP-Interface-Change, but
                // these instances should have their old offsets removed. The 'IXmlStructurePart.ResetOffsets'-method couldn't be called
                // properly since there was no valid 'ProgramFrame' at this point in time. The method resets the flags and clears the 'OffsetState'
                // but doesn't have any effect here.
                if (rootPart.StorageManager.OffsetState == OffsetState.Invalid &&
                    !Utilities.IsExtensionMemoryActive(declaration))
                {
                    ((IXmlStructuralPartBase)rootPart).ResetOffsets(true);
                }

                return OffsetCalculatorBase.NoOpInstance;
            }

            switch (declaration.BlockTypeFamily)
            {
                case BlockTypeFamily.DataType:
                    return new DatatypeOffsetCalculator(rootPart);

                case BlockTypeFamily.SharedDataBlock:
                    // With extension memory active, a shared DB is only calculated when the root
                    // is forced; otherwise it falls through to the no-op result.
                    if (Utilities.IsExtensionMemoryActive(declaration) && !calculateRoot)
                    {
                        break;
                    }

                    return new SharedDbCalculator((XmlDBPart)rootPart);

                case BlockTypeFamily.ArrayDataBlock:
                    return new ArrayDbCalculator((XmlDBPart)rootPart);

                case BlockTypeFamily.DataBlock:
                case BlockTypeFamily.LogicBlock:
                    // Classic PLC blocks are always calculated here; Plus PLC blocks only when the
                    // root is forced and the declaration is not an instance DB. SymbolicAccessOnly
                    // selects the optimized layout over the standard one.
                    if (!declaration.IsPlusPLC || (calculateRoot && !declaration.IsInstanceDB))
                    {
                        if (declaration.SymbolicAccessOnly)
                        {
                            return new OptimizedFBOffsetCalculator((XmlBlockPart)rootPart);
                        }

                        return new StandardFBOffsetCalculator((XmlBlockPart)rootPart);
                    }

                    break;

                case BlockTypeFamily.Function:
                    // Functions get a calculator only when the root is forced, chosen by whether
                    // the PLC is classic.
                    if (calculateRoot)
                    {
                        if (declaration.IsClassicPLC)
                        {
                            return new ClassicFCOffsetCalculator((XmlBlockPart)rootPart);
                        }

                        return new PlusFCOffsetCalculator((XmlBlockPart)rootPart);
                    }

                    break;

                case BlockTypeFamily.InstanceFamilyCreatorDataType:
                    // Instance-family-creator datatypes are laid out like plain datatypes, but
                    // only in classic regenerate mode.
                    if (declaration.IsClassicRegenerate())
                    {
                        return new DatatypeOffsetCalculator(rootPart);
                    }

                    break;
            }

            // Every case that breaks out of the switch ends up here with no calculation.
            return OffsetCalculatorBase.NoOpInstance;
        }

        /// <summary>
        /// Chooses a calculator for a nested structure or section part. calcAlways skips the merge
        /// check and the ShouldCalcOffsets gate but not the syslib, fixed-layout or purge checks
        /// above them.
        /// </summary>
        public INewOffsetCalculation Create(XmlStructurePart part, bool calcAlways = false)
        {
            IDeclaration declaration = part.Declaration;

            if (BlockInterfaceContext.IsCreateSysLibActive)
            {
                // While creating the system library only a UDT's temp-section part is calculated,
                // and always with the temp-section calculator.
                if (declaration.BlockType != BlockClass.Udt ||
                    part.ParentLine.Section != Section.TmpSection)
                {
                    return OffsetCalculatorBase.NoOpInstance;
                }

                INewOffsetCalculation calculator = new TempSectionOffsetCalculator(part);
                return calculator;
            }

            var storage = part.OffsetStorage;
            if (declaration.IsFixedMemoryLayout)
            {
                // For fixed layouts only struct members inside struct or temp-section contexts get
                // the library calculator; everything else is a no-op.
                if (part.MemberContext.InsideTypeKind != TypeDataKind.Struct)
                {
                    // Only structs in system lib can have a complex structure.
                    return OffsetCalculatorBase.NoOpInstance;
                }

                var ctx = storage.Context & OffsetContext.PartMask;
                if (ctx == OffsetContext.Struct ||
                    ctx == OffsetContext.TempSection)
                {
                    return new LibraryStructuralOffsetCalculator(part);
                }

                return OffsetCalculatorBase.NoOpInstance;
            }

            if (declaration.Has(InterfaceState.PurgeTemporaryInterface))
            {
                return OffsetCalculatorBase.NoOpInstance;
            }

            if (!calcAlways)
            {
                // When merging XML for a part whose type flags already mark valid offsets,
                // calculation is skipped unless the storage manager will create a new root
                // version; an unset value counts as true.
                if (part.MergeXML &&
                    part.HasOffsetsByTypeFlags &&
                    (int)part.Kind <= 35)
                {
                    if (!part.StorageManager.CreateNewRootVersion.GetValueOrDefault(true))
                    {
                        return OffsetCalculatorBase.NoOpInstance;
                    }
                }

                if (!this.ShouldCalcOffsets(part))
                {
                    // This is a fix for dangling versions: if (by mistake) - at one point in the past - the offsets were calculated for this child,
                    // and the offset calculation failed, we have to erase the offsets.
                    if (part.StorageManager.OffsetState == OffsetState.Invalid)
                    {
                        part.ResetOffsets(true);
                    }

                    return OffsetCalculatorBase.NoOpInstance;
                }
            }

            // Masking with PartMask keeps only the part-kind bits of the context, so other context
            // bits do not affect the choice; Undefined yields no-op and unlisted values throw.
            var context = storage.Context & OffsetContext.PartMask;
            switch (context)
            {
                case OffsetContext.Struct:
                    return new StructureOffsetCalculator(part);

                case OffsetContext.TempSection:
                    return new TempSectionOffsetCalculator(part);

                case OffsetContext.FCSection:
                    // The cast requires the part to be an XmlSectionPart; any other part type
                    // throws InvalidCastException.
                    return new ParamSectionOffsetCalculator((XmlSectionPart)part);

                case OffsetContext.CombinedSection:
                    // Combined and separate sections are not calculated here while extension
                    // memory is active.
                    if (Utilities.IsExtensionMemoryActive(declaration))
                    {
                        return OffsetCalculatorBase.NoOpInstance;
                    }

                    return new ParamSectionOffsetCalculator((XmlSectionPart)part);

                case OffsetContext.SeparateSection:
                    if (Utilities.IsExtensionMemoryActive(declaration))
                    {
                        return OffsetCalculatorBase.NoOpInstance;
                    }

                    return new SectionOffsetCalculator((XmlSectionPart)part as IXmlSectionPart);

                case OffsetContext.Undefined:
                    return OffsetCalculatorBase.NoOpInstance;

                default:
                    throw new NotSupportedException("unsupported context: " + part.OffsetStorage.Context.ToString());
            }
        }

        /// <summary>
        /// Returns false while saving without calculation or while a temporary-interface purge is
        /// pending. Invalid state calculates everywhere except in the back end, and Force always
        /// calculates. Any other state calculates only when the storage root's type flags do not
        /// already mark offsets valid.
        /// </summary>
        private bool ShouldCalcOffsets(IXmlStructuralPartBase part)
        {
            if (OffsetStorage.SavingWithoutCalc)
            {
                return false;
            }

            if (part.StorageManager.Declaration.Has(InterfaceState.PurgeTemporaryInterface))
            {
                return false;
            }

            var storageManager = part.StorageManager;

            switch (storageManager.OffsetState)
            {
                case OffsetState.Invalid:
                    return !(GlobalContext.CurrentContext == OperationContext.BackEnd);
                case OffsetState.Force:
                    return true;
                default:
                    return !part.StorageRootPart.HasOffsetsByTypeFlags;
            }
        }

        /// <summary>
        /// Only logic blocks and shared DBs have extension memory calculators. An inactive
        /// extension memory throws InvalidOperationException; any other family throws
        /// NotSupportedException.
        /// </summary>
        public IExtensionMemoryOffsetCalculator CreateExtensionMemoryCalculator(IDeclaration decl)
        {
            if (!Utilities.IsExtensionMemoryActive(decl))
            {
                throw new System.InvalidOperationException("ExtensionMemory is not active: " + decl);
            }

            switch (decl.BlockTypeFamily)
            {
                case DOLInternal.Block.BlockTypeFamily.LogicBlock: return new FBExtensionMemoryCalculator(decl);
                case DOLInternal.Block.BlockTypeFamily.SharedDataBlock: return new SharedDBExtensionMemoryCalculator(decl);
            }

            throw new NotSupportedException("not supported block type: " + decl.BlockTypeFamily.ToString());
        }

        /// <summary>
        /// Rejects null and instance DBs (except classic regenerate) and requires that no root
        /// calculator is running. Extension-memory declarations take their own path unless a purge
        /// is pending.
        /// </summary>
        public void CalculateOffsets(IDeclaration decl, CompileResult result = null)
        {
            if (decl == null)
            {
                throw new ArgumentNullException("decl");
            }

            if (decl.IsInstanceDB && !decl.IsClassicRegenerate())
            {
                throw new NotSupportedException(decl + ": cannot calculate offsets for IDBs");
            }

            NewOffsetCalculator.VerifyNoRootCalculatorActive();

            if (!decl.Has(InterfaceState.PurgeTemporaryInterface) && Utilities.IsExtensionMemoryActive(decl))
            {
                this.CalculateExtensionMemory(decl, result);
                return;
            }

            IXmlPartRoot part = decl.RootPart;
            OffsetStorage offsetStorage = part.OffsetStorage;
            // A full reset is wanted when a purge is pending or the root already marks member
            // offsets valid; system library creation never rewrites.
            bool recalcAndRewrite = decl.Has(InterfaceState.PurgeTemporaryInterface) || part.TypeFlags.Has(TypeFlags.MemberOffsetValid);

            // do not store offsets within syslib if export from PLCAPI
            recalcAndRewrite &= !BlockInterfaceContext.IsCreateSysLibActive;

            bool hadValidOffsets = offsetStorage.HasOffsets;
            uint crc = InvalidCRC;
            uint tempCrc = InvalidCRC;
            // In temporary-interface check mode the old CRCs are captured before recalculating, so
            // changes can be classified afterwards; without offset storage both stay InvalidCRC.
            if (!recalcAndRewrite && decl.Has(MakeMode.CheckTemporaryInterface))
            {
                if (decl.HasOffsetStorage)
                {
                    crc = offsetStorage.CRC;
                    tempCrc = this.GetTempCRC(decl);
                }

                recalcAndRewrite = true;
            }
            else if (decl.Has(InterfaceState.PurgeTemporaryInterface) &&
                     !decl.HasOffsetStorage &&
                     part.TypeFlags.Has(TypeFlags.StructureModified))
            {
                // A pending purge on a structurally modified root without offset storage also
                // captures the old CRCs, but does not force the reset.
                crc = offsetStorage.CRC;
                tempCrc = this.GetTempCRC(decl);
            }

            // If Offsets are structural valid we don't need to recalc it.
            if (!recalcAndRewrite && decl.HasOffsets && decl.HasOffsetStorage)
            {
                // Nothing forces recalculation and offsets with storage already exist, so the
                // stored offsets are kept.
                return;
            }

            // A full reset happens only for non-fixed layouts; otherwise Calculate may return
            // early when the type flags already mark offsets valid.
            this.Calculate(part, recalcAndRewrite && !decl.IsFixedMemoryLayout);

            if (part.HasOffsetsByTypeFlags)
            {
                // Example: with a captured crc of 0x10 and a new storage CRC of 0x20, the
                // structure-modified timestamps are set; if the root CRCs match but the temp CRC
                // differs, the temp-section timestamps are set. InvalidCRC, or an old CRC of 0 on
                // a memberless root, publishes without timestamps.
                if (crc == InvalidCRC || this.IsNoChange(decl, crc))
                {
                    this.PublishOffset(decl, hadValidOffsets, offsetStorage.HasOffsets);
                }
                else if (crc != offsetStorage.CRC)
                {
                    this.PublishOffset(decl, hadValidOffsets, offsetStorage.HasOffsets, s_StructureModified);
                }
                else if (tempCrc != this.GetTempCRC(decl))
                {
                    this.PublishOffset(decl, hadValidOffsets, offsetStorage.HasOffsets, s_TempSectionModified);
                }
                else if (!decl.HasOffsets)
                {
                    // This block existed before without errors without offsets but we found the first incorrect one...
                    // This will cause an entry point error in the backend.
                    // see also CORE-96211
                    this.PublishOffset(decl, hadValidOffsets, true);
                }
                else if (!decl.HasOffsetStorage)
                {
                    // This is strange but possible if we lose the version data on the file system.
                    // We need to satisfy the checker to avoid a backend update.
                    decl.RefreshOffsetsFlag();
                }
            }
            else
            {
                // On failure the offsets are invalidated and the state leaves Invalid, so a later
                // skipped Create no longer resets them; messages are only added when a result
                // collection was passed.
                decl.InvalidateOffsets(false);
                decl.StorageManager.OffsetState = OffsetState.Valid;

                // CORE-98605 'Introduce dedicated ICompileMessage in ObjectModel for status &errors'
                if (result != null)
                {
                    result.Messages.Add(CompilerErrorFactory.CreateTypeError("MsgOffsetCreationFailure"));
                    result.Messages.Add(GetOffsetOverflowErrors(decl)); // need copy in compile message :-(
                }
            }
        }

        /// <summary>
        /// Keeps only offset-overflow messages among the declaration's structure errors, or returns
        /// null when there are none. The loop walks backwards so each Remove leaves the indices
        /// still to be visited unchanged.
        /// </summary>
        private static ICompileMessageCollection GetOffsetOverflowErrors(IDeclaration decl)
        {
            ICompileMessageCollection errors = decl.GetErrors(MemberProperty.Structure);
            if (errors.Count == 0)
            {
                return null;
            }

            for (int i = errors.Count; (--i) >= 0;)
            {
                ICompileMessage error = errors[i];
                if (error.FeedbackMessageId != "MsgOffsetOverflow")
                {
                    errors.Remove(error);
                }
            }

            return errors;
        }

        /// <summary>
        /// Skips declarations that already have offsets. On a calculator error the root structure
        /// error is copied into the result and nothing is published; on success the offsets are
        /// published with default flags and the extension memory manager, created if missing,
        /// refreshes its used sizes.
        /// </summary>
        private void CalculateExtensionMemory(IDeclaration decl, CompileResult result = null)
        {
            if (decl.HasOffsets)
            {
                return;
            }

            IExtensionMemoryOffsetCalculator calculator = this.CreateExtensionMemoryCalculator(decl);
            calculator.Result = result;
            this.Calculate(calculator);
            if (calculator.HasError)
            {
                // Handle message errors : CORE-98605 'Introduce dedicated ICompileMessage in ObjectModel for status &errors'
                if (result != null)
                {
                    result.Messages.Add(decl.GetError(MemberID.Root, MemberProperty.Structure));  // need copy in compile message :-(
                }

                return;
            }

            this.PublishOffset(decl);

            if (decl.StorageManager.GetExtensionMemoryManager(create: true) is { } emsm)
            {
                emsm.RefreshUsedSizes();
            }
        }

        /// <summary>
        /// With no timestamps given, valid offsets only mark OffsetsValid, plus IgnoreExportedState
        /// when offsets existed before. Explicit timestamps are set unless they are locked, and are
        /// skipped for UDTs in temporary-interface check mode. The offsets-changed event is raised
        /// in every case.
        /// </summary>
        private void PublishOffset(IDeclaration decl, bool hadValidOffsets = false, bool hasValidOffsets = true, Timestamps setTimestamps = 0)
        {
            decl.RefreshOffsetsFlag();

            // valid structure - like empty DB - we also have to clear the Offsets info bit
            if (hasValidOffsets)
            {
                IIECPLTimeStamps timeStamps = decl.BlockTimestamps;
                if (setTimestamps == 0)
                {
                    if (hadValidOffsets)
                    {
                        // The IgnoreExportedState bit is set and stays set on repeated calls.
                        decl.RootPart.VersionData.State |= InterfaceState.IgnoreExportedState;
                    }

                    // Temp change is marked block ignore (to prevent DLD in case the other tags were removed) but not structural change
                    timeStamps.OffsetsValid = true;
                }
                else if (!decl.Has(MakeMode.CheckTemporaryInterface) || decl.BlockType != BlockClass.Udt)
                {
                    if (!timeStamps.IsLocked)
                    {
                        timeStamps.Set(setTimestamps);
                    }
                }
            }

            if (!BlockInterfaceContext.IsProjectConvertActive)
            {
                StructureServiceUtilities.SetBLTagAttributes(decl);
            }

            decl.EventBroker.RaiseOffsetsChangedEvent(EventCause.Backend);
        }

        /// <summary>
        /// True only for a previous CRC of 0 on a root with no members, for example an empty DB;
        /// any other previous CRC counts as changed.
        /// </summary>
        private bool IsNoChange(IDeclaration decl, uint prevCRC)
        {
            if (prevCRC != 0)
            {
                return false;
            }

            return decl.RootPart.TotalMemberCount == 0;
        }

        /// <summary>
        /// InvalidCRC when the declaration has no temp section storage.
        /// </summary>
        private uint GetTempCRC(IDeclaration decl)
        {
            OffsetStorage tempSection = OffsetStorageUtil.GetTempSectionStorage(decl);
            if (tempSection != null)
            {
                return tempSection.CRC;
            }
            return InvalidCRC;
        }

        /// <summary>
        /// The state is marked Valid before calculating. With recalculateAll, every offset is reset
        /// first; otherwise valid type flags end the call early unless validation is disabled. The
        /// using scope ends even if flushing throws.
        /// </summary>
        public void Calculate(IXmlPartRoot root, bool recalculateAll = false)
        {
            root.Flush();

            // mark valid
            root.StorageManager.OffsetState = OffsetState.Valid;

            if (recalculateAll)
            {
                this.ResetAllOffsets(root);
            }
            else if (root.HasOffsetsByTypeFlags && !GlobalContext.DisableBlockInterfaceContextValidation)
            {
                // trust structure version if offsets are valid
                return;
            }

            INewOffsetCalculation calculator = this.Create(root, true);
            this.Calculate(calculator);

            // Ensure that there are no pending storage modifications, which would lead to non-persistent but reset structure states
            using (OffsetStorage.SaveWithoutCalc())
            {
                root.StorageManager.FlushDirtyXmlParts();
            }
        }

        /// <summary>
        /// For FB or FC contexts, every line's children are loaded before resetting so their dirty
        /// state is correct. Then the root storage and every non-empty structure subpart are reset,
        /// and the pending purge is cleared.
        /// </summary>
        private void ResetAllOffsets(IXmlPartRoot root)
        {
            OffsetStorage generalOS = root.OffsetStorage;
            if (OffsetStorageUtil.HasAny(generalOS.Context, OffsetContext.FB | OffsetContext.FC))
            {
                foreach (ILine line in root.LineCollection)
                {
                    // load first to ensure dirty state is correct
                    line.ChildrenPart.Load();
                }
            }

            // first ensure everything is loaded and then reset offsets and set dirty offset info
            generalOS.ResetOffsets(false);

            // we need to add all members because unused members would remain otherwise
            // We access XmlStructurePart-only members, so we have to cast here
            foreach (XmlStructurePart subpart in root.SubParts.OfType<XmlStructurePart>())
            {
                if (subpart.TotalMemberCount != 0)
                {
                    subpart.Load();
                    subpart.ResetOffsets(false);
                }
            }

            root.Declaration.Set(InterfaceState.PurgeTemporaryInterface, false);
        }

        /// <summary>
        /// Recalculates the child structure of a single line. It returns early for missing, virtual
        /// or empty-and-modified structures, for dirty sections, for read-only declarations, and
        /// when offsets already exist, except in a UDT temp section, which is always redone.
        /// </summary>
        public void Calculate(ILine line)
        {
            XmlStructurePart structure = line.ChildrenPart as XmlStructurePart;
            if (structure == null ||
                structure.IsVirtual ||
                (structure.TotalMemberCount == 0 &&
                  structure.TypeFlags.Has(TypeFlags.StructureModified)))
            {
                return;
            }

            if (structure.IsDirty && structure is XmlSectionPart)
            {
                // the Declaration might not have the temporary section in its object model already and we are just dealing with the import process
                return;
            }

            IDeclaration decl = line.Declaration;

            if (structure.OffsetStorage.HasOffsets &&
                (!line.IsSection || line.Section != Section.TmpSection || decl.BlockType != BlockClass.Udt))
            {
                return;
            }

            if (!decl.CanWriteToObjectFrame)
            {
                return;
            }

            // remove flags for recalc a storage with valid offsets
            structure.TypeFlags = 0;
            // Parts that are dirty or carry no offset info flags are saved rather than run through
            // a calculator here.
            if (structure.IsDirty || structure.PartData.OffsetInfo.Flags == 0)
            {
                structure.Save();
            }
            else
            {
                INewOffsetCalculation calculator = this.Create(structure, true);
                this.Calculate(calculator);
            }
        }

        /// <summary>
        /// The finally block runs ResetRootCalculator even when Prepare, a line or the finalization
        /// throws, so a failed run does not leave the root calculator set.
        /// </summary>
        public void Calculate(INewOffsetCalculation calculator)
        {
            try
            {
                calculator.Prepare();

                foreach (ILine line in calculator.Lines)
                {
                    calculator.HandleLine(line);
                }

                calculator.FinalizeAndStoreOffsets();
            }
            finally
            {
                calculator.ResetRootCalculator();
            }
        }

        /// <summary>
        /// Instance DBs are left untouched. For block parts a full reset also resets each line's
        /// children and flushes them; resetOffsetTimestamp additionally invalidates the offsets and
        /// sets the state to Valid.
        /// </summary>
        public void ResetBaseOffsets(IDeclaration decl, bool resetOffsetTimestamp = true, bool resetModeOnly = false)
        {
            if (decl.IsInstanceDB)
            {
                return;
            }

            IXmlPartRoot root = decl.RootPart;
            ((IXmlStructuralPartBase)root).ResetOffsets(true, resetModeOnly);

            // Block parts also reset the children of each line and flush them, so the reset is
            // written to storage. A mode-only reset keeps the children's offsets.
            if (root is XmlBlockPart && !resetModeOnly)
            {
                foreach (ILine line in root.LineCollection)
                {
                    line.ChildrenPart.ResetOffsets(true);
                }

                root.StorageManager.FlushDirtyXmlParts();
            }

            if (resetOffsetTimestamp)
            {
                decl.InvalidateOffsets(true);
                decl.StorageManager.OffsetState = OffsetState.Valid;
            }
        }
    }
}
