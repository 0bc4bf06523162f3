/*
 * Tracks the modification timestamps of a block's core object and keeps its make level, compile
 * artifacts and memory layout signature in step with them. The ITimestampData attribute set taken
 * at construction is exposed read-only through IIECPLTimeStamps. The TimestampType and OMS
 * overloads of Set translate their argument into Timestamps flags. Set(Timestamps) and Copy
 * collect attribute writes in one list, let UpdateCompileInfo append make level and artifact
 * entries, and write everything with a single SetAttributes call. Afterwards,
 * UpdateMemoryLayoutSignature invalidates the signature when offsets, structure or parameters
 * changed. A lock flag, toggled through disposable scopes, makes Set and Copy refuse timestamp
 * changes while it is held.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Utilities;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    sealed class TimeStamps : IIECPLTimeStamps
    {
        /// <summary>
        /// These metadata caches are static and filled on first use, so the Meta of the first
        /// instance's context supplies them for every later instance.
        /// </summary>
        private static IAttributeSetInfo s_TimestampDataInfo;
        private static IAttributeSetInfo s_MakeDataInfo;
        private static IAttributeSetInfo s_GeneralSourceDataInfo;
        private static IAttributeSetInfo s_ExpandoDataInfo;

        /// <summary>
        /// Captured once at construction; when true, UpdateCompileInfo also writes CompileArtifacts
        /// alongside the make level.
        /// </summary>
        private readonly bool m_IsUdt;

        /// <summary>
        /// Resolved lazily by MemoryLayoutSignatureReset and then kept for this instance's
        /// lifetime.
        /// </summary>
        private IMemoryLayoutSignatureReset m_MemoryLayoutSignatureReset;

        /// <summary>
        /// Fixed at construction; CoreObject is derived from it, so every other attribute set is
        /// read from the same object.
        /// </summary>
        internal ITimestampData TimestampData { get; }

        private ICoreObject CoreObject => ((IAttributeSet)TimestampData).CoreObject;

        private IMakeData MakeData => CoreObject.GetAttributeSet<IMakeData>();

        /// <summary>
        /// Changed only by the LockoutChanges and SuspendLockout scopes.
        /// </summary>
        private bool IsLocked { get; set; }

        private bool CanChangeTimestamp => !IsLocked;

        private IMetaInfo MetaInfo => CoreObject.Context.Meta;

        private IAttributeSetInfo ExpandoDataInfo => s_ExpandoDataInfo ??= MetaInfo.GetAttributeSet(typeof(IExpandoInformationData).FullName);

        private IAttributeSetInfo GeneralSourceDataInfo => s_GeneralSourceDataInfo ??= MetaInfo.GetAttributeSet(typeof(IGeneralBlockSourceData).FullName);

        private IAttributeSetInfo MakeDataInfo => s_MakeDataInfo ??= MetaInfo.GetAttributeSet(typeof(IMakeData).FullName);

        private IAttributeSetInfo TimestampDataInfo => s_TimestampDataInfo ??= MetaInfo.GetAttributeSet(typeof(ITimestampData).FullName);

        /// <summary>
        /// Obtained by asking the core object, as an IServiceProvider, for the reset service the
        /// first time a signature is invalidated.
        /// </summary>
        private IMemoryLayoutSignatureReset MemoryLayoutSignatureReset => m_MemoryLayoutSignatureReset ??= (IMemoryLayoutSignatureReset)((IServiceProvider)CoreObject).GetService(typeof(IMemoryLayoutSignatureReset));

        public TimeStamps(ICoreObject coreObject)
        {
            if (coreObject is null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            TimestampData = coreObject.GetAttributeSet<ITimestampData>();
            // Evaluated only here, so a later change of the object's kind is not seen by
            // UpdateCompileInfo.
            m_IsUdt = coreObject.IsUserTypeData();
        }

        public override string ToString()
        {
            return string.Format("Timestamps '{0}': code={1}  interface={2}", CoreObject.GetName(), TimestampData.CodeModified, TimestampData.InterfaceModified);
        }

        DateTime IIECPLTimeStamps.CodeModified => TimestampData.CodeModified;

        DateTime IIECPLTimeStamps.LoadRelevantModified => TimestampData.LoadRelevantModified;

        DateTime IIECPLTimeStamps.OMSpTypeModified => TimestampData.OMSpTypeModified;

        DateTime IIECPLTimeStamps.InterfaceModified => TimestampData.InterfaceModified;

        DateTime IIECPLTimeStamps.Modified => TimestampData.Modified;

        DateTime IIECPLTimeStamps.ParameterModified => TimestampData.ParameterModified;

        DateTime IIECPLTimeStamps.StructureModified => TimestampData.StructureModified;

        public bool OffsetsValid
        {
            get { return MakeData.OffsetsValid; }
            // The setter does not consult IsLocked, and Copy uses it on its locked path, so
            // OffsetsValid can change even while changes are locked out.
            set
            {
                MakeData.OffsetsValid = value;

                if (!value)
                {
                    // Invalidate all fingerprinting data so that it does not become valid again
                    // "by accident", when blocks are edited.
                    UpdateCompileInfo(Timestamps.InvalidateBaPoMemoryLayout);
                    // With only InvalidateBaPoMemoryLayout set, UpdateCompileInfo raises the make
                    // level by CompileCurrentBlock and, for user types, requests all artifacts.
                    UpdateMemoryLayoutSignature(Timestamps.InvalidateBaPoMemoryLayout);
                }
            }
        }

        DateTime IIECPLTimeStamps.OffsetRelevantModified => TimestampData.OffsetRelevantModified;

        /// <summary>
        /// Stored on the first linked loadable binary rather than on the timestamp data; with no
        /// binary the getter returns DateTimeExtensions.Empty and the setter drops the value.
        /// </summary>
        public DateTime LastDownload
        {
            get
            {
                var bin = LoadableBinAccess;
                if (bin == null)
                {
                    return PLInterface.DateTimeExtensions.Empty;
                }

                return bin.DownloadTime;
            }
            set
            {
                var bin = LoadableBinAccess;
                if (bin != null)
                {
                    bin.DownloadTime = value;
                }
            }
        }

        /// <summary>
        /// Same binary-backed storage as LastDownload, so a block without a loadable binary has no
        /// compile time to keep.
        /// </summary>
        public DateTime CompileTime
        {
            get
            {
                var bin = LoadableBinAccess;
                if (bin == null)
                {
                    return PLInterface.DateTimeExtensions.Empty;
                }

                return bin.CompileTime;
            }
            set
            {
                var bin = LoadableBinAccess;
                if (bin != null)
                {
                    bin.CompileTime = value;
                }
            }
        }

        /// <summary>
        /// Looked up again on every access, so a binary linked or unlinked later is seen; null when
        /// no binary is linked.
        /// </summary>
        private IGeneralBlockResultData LoadableBinAccess
        {
            get
            {
                var bin = CoreObject.GetFirstLinkedObject(Parent4LoadableBinaryData.LoadableBinaries);
                return bin?.GetAttributeSet<IGeneralBlockResultData>();
            }
        }

        bool IIECPLTimeStamps.IsLocked => IsLocked;

        /// <summary>
        /// Returns true when the flags were written or none were requested, and false when locked;
        /// all attributes go out in one SetAttributes call.
        /// </summary>
        public bool Set(Timestamps whichTimeStamps, DateTime dateTime)
        {
            if (whichTimeStamps == Timestamps.None)
            {
                // An empty request succeeds even while locked.
                return true;
            }

            if (!CanChangeTimestamp)
            {
                // While locked, a request carrying OffsetsValid throws instead of returning false.
                if (whichTimeStamps.HasAny(Timestamps.OffsetsValid))
                {
                    throw new System.NotSupportedException("Cannot set OffsetsValid while locked.");
                }

                return false;
            }

            if (dateTime.IsDefault())
            {
                // A default time stands for the current time.
                dateTime = DateTimeExtensions.EnhancedUtcNow;
            }

            // This method adds at most ten entries and UpdateCompileInfo at most two, so the list
            // never needs to grow.
            var attrEntries = new List<AttributeValueInfo>(12);

            // Modified is bumped by any of the four load or code flags; for example CodeModified
            // alone writes Modified, LoadRelevantModified, a cleared LoadMemorySize and
            // CodeModified.
            if (whichTimeStamps.HasAny(Timestamps.LoadableModified | Timestamps.LoadRelevantModified | Timestamps.CodeModified | Timestamps.OMSpTypeModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "Modified", dateTime));
            }

            if (whichTimeStamps.HasAny(Timestamps.LoadRelevantModified | Timestamps.CodeModified | Timestamps.OMSpTypeModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "LoadRelevantModified", dateTime));
                // Clearing LoadMemorySize to null drops the stored size whenever load relevant
                // data changes.
                attrEntries.Add(new AttributeValueInfo(ExpandoDataInfo, "LoadMemorySize", null));
            }

            if (whichTimeStamps.HasAny(Timestamps.CodeModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "CodeModified", dateTime));
            }

            if (whichTimeStamps.HasAny(Timestamps.InterfaceModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "InterfaceModified", dateTime));
            }

            if (whichTimeStamps.HasAny(Timestamps.ParameterModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "ParameterModified", dateTime));
            }

            if (whichTimeStamps.HasAny(Timestamps.StructureModified))
            {
                // The stored structure time comes from AdoptStructureModifiedForIDBofUDT rather
                // than from dateTime.
                var structModified = AdoptStructureModifiedForIDBofUDT(dateTime);
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "StructureModified", structModified));
            }

            if (whichTimeStamps.HasAny(Timestamps.OMSpTypeModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "OMSpTypeModified", dateTime));
            }

            if (whichTimeStamps.HasAny(Timestamps.OffsetRelevantModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "OffsetRelevantModified", dateTime));
                // OffsetsValid is written as whether that flag was requested, so
                // OffsetRelevantModified without OffsetsValid marks the offsets invalid.
                attrEntries.Add(new AttributeValueInfo(MakeDataInfo, "OffsetsValid", whichTimeStamps.HasAny(Timestamps.OffsetsValid)));
            }
            else if (whichTimeStamps.HasAny(Timestamps.OffsetsValid)) // Special case for backwards compatibility, because tests use the timestamp to change offsetsvalid
            {
                // OffsetsValid without OffsetRelevantModified only sets the offsets valid and
                // leaves the offset timestamp unchanged.
                attrEntries.Add(new AttributeValueInfo(MakeDataInfo, "OffsetsValid", true));
            }

            // Compile info is appended before the write so that it lands in the same SetAttributes
            // call as the timestamps.
            UpdateCompileInfo(whichTimeStamps, attrEntries);

            CoreObject.SetAttributes(attrEntries.ToArray());

            // The signature is invalidated only after the attributes are written.
            UpdateMemoryLayoutSignature(whichTimeStamps);

            return true;
        }

        /// <summary>
        /// Builds Timestamps flags by falling through the cases and then calls the flag overload.
        /// For example, Interface yields InterfaceModified, StructureModified, CodeModified,
        /// LoadRelevantModified and LoadableModified. While locked it returns false rather than
        /// throwing.
        /// </summary>
        public bool Set(TimestampType whichTimeStamps, DateTime dateTime = default)
        {
            if (whichTimeStamps == TimestampType.None || IsLocked)
            {
                return false;
            }

            var timestampFlags = Timestamps.None;

            switch (whichTimeStamps)
            {
                // Only the binary compile time is written, with no flags; true is returned even
                // when no binary is linked.
                case TimestampType.LoadableCompile:
                    // special case
                    if (dateTime.IsDefault())
                    {
                        dateTime = DateTimeExtensions.EnhancedUtcNow;
                    }

                    CompileTime = dateTime;
                    return true;

                case TimestampType.LoadRelevantOnly:
                    // Written directly: Modified and compile info are left untouched and the lock
                    // and batch paths are bypassed.
                    if (dateTime.IsDefault())
                    {
                        dateTime = DateTimeExtensions.EnhancedUtcNow;
                    }

                    TimestampData.LoadRelevantModified = dateTime;
                    CoreObject.SetIECPLExpandoData("LoadMemorySize", null);
                    return true;

                case TimestampType.Parameter:
                    timestampFlags |= Timestamps.ParameterModified;

                    // For an exact user type, a parameter change also counts as a code change and
                    // marks the block for compilation.
                    if (CoreObject.IsExactTypeOf(UserTypeData.TypeId))
                    {
                        goto case TimestampType.Code;
                    }

                    goto case TimestampType.LoadRelevant;

                // Omitting StructureModified keeps UpdateMemoryLayoutSignature from invalidating
                // the signature for this case.
                case TimestampType.InterfaceWithoutInvalidationOfSignature:

                    timestampFlags |= Timestamps.InterfaceModified;

                    goto case TimestampType.LoadRelevant;

                case TimestampType.Interface:

                    timestampFlags |= Timestamps.InterfaceModified | Timestamps.StructureModified;

                    goto case TimestampType.Code;

                case TimestampType.Code:
                    var sourceData = CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
                    // When no artifacts are pending, the block is marked for compilation of all
                    // artifacts; these two writes happen immediately, outside the batched
                    // SetAttributes.
                    if (sourceData.CompileArtifacts == CompileNeededFor.None)
                    {
                        MakeData.Level |= MakeLevel.CompileCurrentBlock;
                        sourceData.CompileArtifacts = CompileNeededFor.AllArtifacts;
                    }

                    timestampFlags |= Timestamps.CodeModified;

                    goto case TimestampType.LoadRelevant;

                case TimestampType.LoadRelevant:

                    timestampFlags |= Timestamps.LoadRelevantModified;

                    goto case TimestampType.Modified;

                case TimestampType.Modified:
                    timestampFlags |= Timestamps.LoadableModified;
                    break;

                default:
                    // An unhandled type leaves the flags at None, so the flag overload returns
                    // true without writing anything.
                    break;
            }

            return Set(timestampFlags, dateTime);
        }

        public bool Set(PlcLanguages.OMS.Timestamps whichTimeStamp, DateTime dateTime = default)
        {
            // The head the block has online is its loadable binary: its compile time is the binary's.
            return whichTimeStamp == PlcLanguages.OMS.Timestamps.CompileHead && Set(TimestampType.LoadableCompile, dateTime);
        }

        /// <summary>
        /// Copies the selected timestamps from sourceBlock in one SetAttributes call. While locked,
        /// only OffsetsValid is carried over, through its setter, and false is returned.
        /// </summary>
        public bool Copy(IIECPLObject sourceBlock, Timestamps whichTimeStamps = Timestamps.All)
        {
            if (sourceBlock is null)
            {
                throw new ArgumentNullException(nameof(sourceBlock));
            }
            if (!CanChangeTimestamp)
            {
                if (whichTimeStamps.HasAny(Timestamps.OffsetsValid))
                {
                    var sourceMakeData = sourceBlock.CoreObject.GetAttributeSet<IMakeData>();
                    OffsetsValid = sourceMakeData.OffsetsValid;
                }

                return false;
            }

            ITimestampData sourceTimestampData = sourceBlock.CoreObject.GetAttributeSet<ITimestampData>();

            var attrEntries = new List<AttributeValueInfo>(12);

            if (whichTimeStamps.HasAny(Timestamps.LoadableModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "Modified", sourceTimestampData.Modified));
            }

            if (whichTimeStamps.HasAny(Timestamps.LoadRelevantModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "LoadRelevantModified", sourceTimestampData.LoadRelevantModified));
                attrEntries.Add(new AttributeValueInfo(ExpandoDataInfo, "LoadMemorySize", null));
            }

            if (whichTimeStamps.HasAny(Timestamps.CodeModified))
            {
                // A source code time with zero ticks is not copied, so an unset source never
                // clears the target's CodeModified.
                if (sourceTimestampData.CodeModified.Ticks != 0)
                {
                    attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "CodeModified", sourceTimestampData.CodeModified));
                }
            }


            if (whichTimeStamps.HasAny(Timestamps.InterfaceModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "InterfaceModified", sourceTimestampData.InterfaceModified));
            }

            if (whichTimeStamps.HasAny(Timestamps.ParameterModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "ParameterModified", sourceTimestampData.ParameterModified));
            }

            if (whichTimeStamps.HasAny(Timestamps.StructureModified))
            {
                // As in Set, the structure time is adjusted through
                // AdoptStructureModifiedForIDBofUDT before it is stored.
                var structModified = AdoptStructureModifiedForIDBofUDT(sourceTimestampData.StructureModified);
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "StructureModified", structModified));
            }
            if (whichTimeStamps.HasAny(Timestamps.OMSpTypeModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "OMSpTypeModified", sourceTimestampData.OMSpTypeModified));
            }

            if (whichTimeStamps.HasAny(Timestamps.OffsetRelevantModified))
            {
                attrEntries.Add(new AttributeValueInfo(TimestampDataInfo, "OffsetRelevantModified", sourceTimestampData.OffsetRelevantModified));
            }

            if (whichTimeStamps.HasAny(Timestamps.OffsetsValid))
            {
                var sourceMakeData = sourceBlock.CoreObject.GetAttributeSet<IMakeData>();
                attrEntries.Add(new AttributeValueInfo(MakeDataInfo, "OffsetsValid", sourceMakeData.OffsetsValid));
            }

            // When exactly StructureModified is copied from a block that is not an ICodeBlock,
            // only the timestamp is written: make level, artifacts and signature stay as they are.
            if (whichTimeStamps != Timestamps.StructureModified || sourceBlock is ICodeBlock)
            {
                UpdateCompileInfo(whichTimeStamps, attrEntries);
            }

            CoreObject.SetAttributes(attrEntries.ToArray());

            if (whichTimeStamps != Timestamps.StructureModified || sourceBlock is ICodeBlock)
            {
                UpdateMemoryLayoutSignature(whichTimeStamps);
            }

            return true;
        }

        private DateTime AdoptStructureModifiedForIDBofUDT(DateTime structureModified)
        {
            // Hands this block's IECPL object and the candidate time to TimestampUtilities, whose
            // result replaces the given time.
            return TimestampUtilities.GetStructureModifiedFromType(IecplUtilities.GetIECPLObject(CoreObject), structureModified);
        }

        /// <summary>
        /// Updates MFA elements related to compilation (.i.e. needed recompiles and recompile reasons)
        /// based on the specified timestamps.
        /// </summary>
        /// <param name="whichTimeStamps">Which timestamps are being updated.</param>
        private void UpdateCompileInfo(Timestamps whichTimeStamps)
        {
            // Writes the compile info in its own SetAttributes call; nothing is added when no make
            // level is required.
            var data = new List<AttributeValueInfo>();
            UpdateCompileInfo(whichTimeStamps, data);
            CoreObject.SetAttributes(data.ToArray());
        }

        /// <summary>
        /// Computes the make level from the flags and ORs it into the current level. For example,
        /// InterfaceModified with CodeModified yields CompileDependents plus CompileCurrentBlock,
        /// while OMSpTypeModified alone yields CompileCurrentBlock with OmsOperands as the
        /// artifacts.
        /// </summary>
        private void UpdateCompileInfo(Timestamps whichTimeStamps, IList<AttributeValueInfo> data)
        {
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // There is special handling for code changes in the main compile case. If the code changes, it needs to be recompiled,
            // but the interface probably stays the same which avoids recompilations of dependent blocks
            var requiredMakeLevel = whichTimeStamps.HasAny(Timestamps.InterfaceModified) ? MakeLevel.CompileDependents : MakeLevel.None;

            if (whichTimeStamps.HasAny(Timestamps.OffsetRelevantModified | Timestamps.StructureModified | Timestamps.ParameterModified))
            {
                // Offset, structure and parameter changes take precedence over the code branch
                // below, so both are never added together.
                requiredMakeLevel |= MakeLevel.CompileBlockAndAllDependents;
            }
            else if (whichTimeStamps.HasAny(Timestamps.CodeModified | Timestamps.OMSpTypeModified | Timestamps.InvalidateBaPoMemoryLayout))
            {
                requiredMakeLevel |= MakeLevel.CompileCurrentBlock;
            }

            if (requiredMakeLevel == MakeLevel.None)
            {
                return;
            }

            CompileNeededFor blockCompileArtifacts = CompileNeededFor.AllArtifacts;

            if (!whichTimeStamps.HasAny(Timestamps.InvalidateBaPoMemoryLayout | Timestamps.OffsetRelevantModified | Timestamps.StructureModified | Timestamps.ParameterModified | Timestamps.InterfaceModified | Timestamps.CodeModified)
                && whichTimeStamps.HasAny(Timestamps.OMSpTypeModified))
            {
                // Only a request whose sole compile-relevant flag is OMSpTypeModified narrows the
                // artifacts to OmsOperands; any other request keeps AllArtifacts.
                blockCompileArtifacts = CompileNeededFor.OmsOperands;
            }

            var oldMakeLevel = MakeData.Level;
            // ORing never lowers a level already pending on the block.
            var newMakeLevel = oldMakeLevel | requiredMakeLevel;

            if (newMakeLevel != oldMakeLevel)
            {
                data.Add(new AttributeValueInfo(MakeDataInfo, "Level", newMakeLevel));  // optimize by not triggering an attribute set in case its already higher than required
            }

            // For user types, CompileArtifacts is written even when the level was already high
            // enough.
            if (m_IsUdt)
            {
                data.Add(new AttributeValueInfo(GeneralSourceDataInfo, "CompileArtifacts", blockCompileArtifacts));
            }
        }

        /// <summary>
        /// Update the memory layout signature logic to invalidate memory layout signature.
        /// The memory layout signature includes sizes and offsets of blocks and must be immediately invalidated when needed, otherwise it may become unsynchronized.
        /// The signature is used during download to determine if the plc download is required or if only an offline build is sufficient.
        /// </summary>
        private void UpdateMemoryLayoutSignature(Timestamps whichTimeStamps)
        {
            // Invalidates on offset, structure or parameter changes, except when
            // InvalidateBaPoMemoryLayout is set without StructureModified. For example,
            // ParameterModified with that flag skips, and StructureModified with it invalidates.
            if (whichTimeStamps.HasAny(Timestamps.OffsetRelevantModified | Timestamps.StructureModified | Timestamps.ParameterModified))
            {
                if (!whichTimeStamps.HasFlag(Timestamps.InvalidateBaPoMemoryLayout) || whichTimeStamps.HasFlag(Timestamps.StructureModified))
                {
                    // Fingerprints are invalidated before signature usage is activated through the
                    // lazily resolved reset service.
                    MemoryLayoutSignatureUtility.Instance.InvalidateSignatureFingerprintsForTimestamp(CoreObject);
                    MemoryLayoutSignatureReset.ActivateSignatureUsage();
                }
            }
        }

        IDisposable IIECPLTimeStamps.LockoutChanges()
        {
            // A nested lockout returns a no-op scope, so only the outermost scope unlocks on
            // dispose.
            if (IsLocked)
            {
                return OnDispose.DoNothing();
            }

            IsLocked = true;
            return OnDispose.Invoke(() => IsLocked = false);
        }

        /// <summary>
        /// Disposing the returned scope sets the lock to true again, regardless of any lockout
        /// changes made inside it.
        /// </summary>
        IDisposable IIECPLTimeStamps.SuspendLockout()
        {
            if (!IsLocked)
            {
                return OnDispose.DoNothing();
            }

            IsLocked = false;
            return OnDispose.Invoke(() => IsLocked = true);
        }
    }
}
