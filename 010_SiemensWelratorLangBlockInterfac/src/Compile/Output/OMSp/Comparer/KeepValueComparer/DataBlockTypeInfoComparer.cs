/*
 * Decides whether the differences between a data block's online and offline type info still let
 * the block keep its values, and if so, which memory ranges to copy from the old layout to the new
 * one. DoesDbStructureModificationSupportKeepValues is the entry point: it returns a cached result
 * for the block's RID when one exists, otherwise it resets the per-evaluation fields and matches
 * first-level members by name. Plain members become copy segments directly or through a struct
 * comparer. Multi-instance members are checked by evaluating their nested block with a comparer
 * from the creator and shifting its segments. Segments are collected per source parameter area,
 * and both accepted and rejected outcomes are written to the cache under the RID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.Comparer;
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Interface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
    internal class DataBlockTypeInfoComparer
    {
        /// <summary>
        /// Soft data types whose values may be kept. An offline member outside this set, whether
        /// newly added or matched by name as a plain member, makes the whole block
        /// UnsupportedChange. Membership is tested on the member data type's Sdt only.
        /// </summary>
        private static readonly HashSet<SoftDataType> s_SupportedDataTypes = new HashSet<SoftDataType>
        {
            SoftDataType.BYTE,
            SoftDataType.CHAR,
            SoftDataType.WORD,
            SoftDataType.INT,
            SoftDataType.DWORD,
            SoftDataType.DINT,
            SoftDataType.REAL,
            SoftDataType.DATE,
            SoftDataType.TIME_OF_DAY,
            SoftDataType.TIME,
            SoftDataType.S5TIME,
            SoftDataType.DATE_AND_TIME,
            SoftDataType.STRING,
            SoftDataType.BBOOL,
            SoftDataType.LREAL,
            SoftDataType.ULINT,
            SoftDataType.LINT,
            SoftDataType.LWORD,
            SoftDataType.USINT,
            SoftDataType.UINT,
            SoftDataType.UDINT,
            SoftDataType.SINT,
            SoftDataType.WCHAR,
            SoftDataType.WSTRING,
            SoftDataType.LTIME,
            SoftDataType.LTOD,
            SoftDataType.LDT,
            SoftDataType.DTL,
            SoftDataType.STRUCT,
            SoftDataType.REMOTE,
            SoftDataType.HW_ANY,
            SoftDataType.HW_DEVICE,
            SoftDataType.HW_DPMASTER,
            SoftDataType.HW_DPSLAVE,
            SoftDataType.HW_IO,
            SoftDataType.HW_IOSYSTEM,
            SoftDataType.HW_SUBMODULE,
            SoftDataType.HW_MODULE,
            SoftDataType.HW_INTERFACE,
            SoftDataType.HW_IEPORT,
            SoftDataType.HW_HSC,
            SoftDataType.HW_PWM,
            SoftDataType.HW_PTO,
            SoftDataType.EVENT_ANY,
            SoftDataType.EVENT_ATT,
            SoftDataType.EVENT_HWINT,
            SoftDataType.OB_ANY,
            SoftDataType.OB_DELAY,
            SoftDataType.OB_TOD,
            SoftDataType.OB_CYCLIC,
            SoftDataType.OB_ATT,
            SoftDataType.OB_PCYCLE,
            SoftDataType.OB_HWINT,
            SoftDataType.OB_DIAG,
            SoftDataType.OB_TIMEERROR,
            SoftDataType.OB_STARTUP,
            SoftDataType.PORT,
            SoftDataType.RTM,
            SoftDataType.PIP,
            SoftDataType.CONN_ANY,
            SoftDataType.CONN_PRG,
            SoftDataType.CONN_OUC,
            SoftDataType.CONN_R_ID,
            SoftDataType.DB_ANY,
            SoftDataType.DB_WWW,
            SoftDataType.DB_DYN,
            SoftDataType.IEC_TIMER,
            SoftDataType.IEC_LTIMER,
            SoftDataType.IEC_SCOUNTER,
            SoftDataType.IEC_USCOUNTER,
            SoftDataType.IEC_COUNTER,
            SoftDataType.IEC_UCOUNTER,
            SoftDataType.IEC_DCOUNTER,
            SoftDataType.IEC_UDCOUNTER,
            SoftDataType.IEC_LCOUNTER,
            SoftDataType.IEC_ULCOUNTER,
            SoftDataType.ERRORSTRUCT,
            SoftDataType.CREF,
            SoftDataType.NREF
        };

        /// <summary>
        /// Collaborators supplied through the constructor, each required to be non-null; the cache
        /// is keyed by block RID and is consulted before any comparison is done.
        /// </summary>
        private readonly IKeepValueEvaluator m_KeepValueEvaluator;
        private readonly IOmsPlusHelper m_OmsPlusHelper;
        private readonly IKeepValueComparerCreator m_KeepValueComparerCreator;
        private readonly KeepValueCache m_KeepValueCache;

        /// <summary>
        /// Per-evaluation state: segment lists by source area, the running block status and the
        /// offline metadata. They are reassigned at the start of each uncached
        /// DoesDbStructureModificationSupportKeepValues call and read by the private helpers, so
        /// those helpers only make sense inside that call.
        /// </summary>
        private List<ICopyBlockMemorySegment> m_ClassicSegmentsToRetain;
        private List<ICopyBlockMemorySegment> m_RetainSegmentsToRetain;
        private List<ICopyBlockMemorySegment> m_VolatileSegmentsToRetain;
        private EvaluationResult m_BlockEvaluationResult;
        private OfflineBlockMetadata m_OfflineDataBlockMetadata;

        public DataBlockTypeInfoComparer(
            IKeepValueEvaluator keepValueEvaluator,
            IOmsPlusHelper omdOmsPlusHelper,
            IKeepValueComparerCreator keepValueComparerCreator,
            KeepValueCache keepValueCache)
        {
            m_KeepValueEvaluator = keepValueEvaluator ?? throw new ArgumentNullException(nameof(keepValueEvaluator));
            m_OmsPlusHelper = omdOmsPlusHelper ?? throw new ArgumentNullException(nameof(omdOmsPlusHelper));
            m_KeepValueComparerCreator = keepValueComparerCreator ?? throw new ArgumentNullException(nameof(keepValueComparerCreator));
            m_KeepValueCache = keepValueCache ?? throw new ArgumentNullException(nameof(keepValueCache));
        }

        /// <summary>
        /// A cache hit returns at once without touching the per-evaluation fields. A null argument
        /// throws ArgumentNullException. A member that changes parameter area surfaces as
        /// NotSupportedException rather than as a result, and leaves no cache entry.
        /// </summary>
        public KeepValueBlockResult DoesDbStructureModificationSupportKeepValues(OfflineBlockMetadata offlineDataBlockMetadata)
        {
            if (offlineDataBlockMetadata == null)
            {
                throw new ArgumentNullException(nameof(offlineDataBlockMetadata));
            }

            var rid = offlineDataBlockMetadata.TypeInfo.RID.RID;
            var (foundKeepValueBlockResult, keepValueBlockResult) = m_KeepValueCache.TryGetKeepValueBlockResult(rid);
            if (foundKeepValueBlockResult)
            {
                return keepValueBlockResult;
            }

            // Fresh lists per evaluation mean a result returned earlier keeps referencing its own
            // lists and is not altered by this run.
            m_OfflineDataBlockMetadata = offlineDataBlockMetadata;
            m_ClassicSegmentsToRetain = new List<ICopyBlockMemorySegment>();
            m_RetainSegmentsToRetain = new List<ICopyBlockMemorySegment>();
            m_VolatileSegmentsToRetain = new List<ICopyBlockMemorySegment>();
            m_BlockEvaluationResult = EvaluationResult.NoChange; // start with NoChange even if the change from online action to offline might not be NoChange

            // The online type info is looked up by the offline block's RID, so both sides describe
            // the same block.
            var onlineDataBlockTypeInfo = m_OmsPlusHelper.GetOnlineTypeInfo(rid);
            return CompareFirstLevelMembers(onlineDataBlockTypeInfo, offlineDataBlockMetadata.TypeInfo);
        }

        /// <summary>
        /// Example: online members A and B, offline members a and C. A pairs with a, ignoring case,
        /// and is evaluated; C is left over as an added member whose type must be supported; B has
        /// no offline counterpart, so the block ends as UnsupportedChange. The first rejection
        /// caches an unsupported result and returns; otherwise the merged status and collected
        /// segments are cached and returned.
        /// </summary>
        private KeepValueBlockResult CompareFirstLevelMembers(
            ITypeInfo onlineBlock,
            ITypeInfo offlineBlock)
        {
            var rid = onlineBlock.RID.RID;
            // ToDictionary throws if two offline members share a name when case is ignored.
            var offlineBlockMembersByName = offlineBlock.GetMembers<IFirstLevelMember>().ToDictionary(
                member => member.Name,
                member => member,
                StringComparer.OrdinalIgnoreCase);
            var newMembersInOffline = new List<IFirstLevelMember>();

            foreach (var onlineBlockMember in onlineBlock.GetMembers<IFirstLevelMember>())
            {
                var onlineName = onlineBlockMember.Name;
                if (offlineBlockMembersByName.ContainsKey(onlineName))
                {
                    var evaluationResult = DoesMemberSupportKeepValues(onlineBlockMember, offlineBlockMembersByName[onlineName]);
                    if (evaluationResult == EvaluationResult.UnsupportedChange)
                    {
                        UpdateCacheWithUnsupportedTypeResult(rid);
                        return new KeepValueBlockResult(EvaluationResult.UnsupportedChange);
                    }

                    // Removing the matched name leaves only offline-only members in the dictionary
                    // for the loop below.
                    offlineBlockMembersByName.Remove(onlineName);
                    UpdateBlockEvaluationStatus(evaluationResult);
                }
                else
                {
                    // Online members with no offline member of the same name are gathered here;
                    // any entry rejects the block after the loop over offline-only members.
                    newMembersInOffline.Add(onlineBlockMember);
                }
            }

            // Each offline-only member merges SupportedChange into the block status and must have
            // a data type in s_SupportedDataTypes.
            foreach (var unusedOfflineBlockMember in offlineBlockMembersByName.Values)
            {
                UpdateBlockEvaluationStatus(EvaluationResult.SupportedChange);

                if (!DoesDataTypeSupportKeepValue(unusedOfflineBlockMember))
                {
                    UpdateCacheWithUnsupportedTypeResult(rid);
                    return new KeepValueBlockResult(EvaluationResult.UnsupportedChange);
                }
            }

            if (newMembersInOffline.Any())
            {
                UpdateCacheWithUnsupportedTypeResult(rid);
                return new KeepValueBlockResult(EvaluationResult.UnsupportedChange);
            }

            // The result references the current segment lists rather than copies of them, and it
            // is cached under the RID before being returned.
            var evaluationBlockResult = new KeepValueBlockResult(m_BlockEvaluationResult, m_ClassicSegmentsToRetain, m_RetainSegmentsToRetain, m_VolatileSegmentsToRetain);
            m_KeepValueCache.AddKeepValueBlockResult(rid, evaluationBlockResult);
            return evaluationBlockResult;
        }

        /// <summary>
        /// Keeps the larger of the current and incoming status by enum value, so across members the
        /// block status can only stay the same or rise.
        /// </summary>
        private void UpdateBlockEvaluationStatus(EvaluationResult evaluationResult)
        {
            if (evaluationResult > m_BlockEvaluationResult)
            {
                m_BlockEvaluationResult = evaluationResult;
            }
        }

        /// <summary>
        /// Only like kinds are compared, plain with plain and multi-instance with multi-instance;
        /// any other pairing, such as a plain member replaced by a multi-instance one, is
        /// UnsupportedChange.
        /// </summary>
        private EvaluationResult DoesMemberSupportKeepValues(
            IFirstLevelMember onlineMember,
            IFirstLevelMember offlineMember)
        {
            if (onlineMember.IsPlain() && offlineMember.IsPlain())
            {
                return EvaluatePlainMember((IPlainMember)onlineMember, (IPlainMember)offlineMember);
            }

            if (onlineMember.IsMultiInst() && offlineMember.IsMultiInst())
            {
                return EvaluateMultiInstanceMember((IMultiInstanceMember)onlineMember, (IMultiInstanceMember)offlineMember);
            }

            return EvaluationResult.UnsupportedChange;
        }

        /// <summary>
        /// The evaluator's verdict is checked first. If it allows the change, the offline member's
        /// type must be supported, the member must stay in one parameter area, and that area must
        /// not be the classic one. STRUCT members are handed to EvaluateStruct; any other member
        /// yields one segment. The evaluator's result is returned when the member is accepted.
        /// </summary>
        private EvaluationResult EvaluatePlainMember(
            IPlainMember onlineMember,
            IPlainMember offlineMember)
        {
            var plainEvaluationResult = m_KeepValueEvaluator.EvaluatePlainMember(onlineMember, offlineMember);
            if (plainEvaluationResult == EvaluationResult.UnsupportedChange)
            {
                return plainEvaluationResult;
            }

            if (!DoesDataTypeSupportKeepValue(offlineMember))
            {
                return EvaluationResult.UnsupportedChange;
            }

            var dataType = onlineMember.GetMemberDataType();
            var offlineArea = offlineMember.GetParameterArea();
            var onlineArea = onlineMember.GetParameterArea();
            if (offlineArea != onlineArea)
            {
                // A move between areas does not yield UnsupportedChange; it aborts the whole
                // evaluation with an exception.
                throw new NotSupportedException($"Realm change: {onlineArea} to {offlineArea} not supported");
            }

            // Classic-area members never produce segments here; they reject the block.
            if (onlineArea == ParameterArea.BlockInterfaceClassic)
            {
                return EvaluationResult.UnsupportedChange;
            }

            if (dataType.Sdt == SoftDataType.STRUCT)
            {
                return EvaluateStruct(onlineMember, offlineMember, onlineArea, offlineArea);
            }

            // Length comes from the online member: the whole array length for arrays, otherwise
            // the length of the data type.
            var length = onlineMember.IsPlainMemberArray()
                ? onlineMember.GetMemberLengthForArray()
                : dataType.GetMemberLength();
            // Source is the online absolute offset and destination the offline one, within the
            // same area.
            var segment = new CopyBlockMemorySegment(onlineArea, offlineArea, onlineMember.Offset.Absolute, offlineMember.Offset.Absolute, length);
            AddToCopyBlockMemorySegmentsToRetain(segment);

            return plainEvaluationResult;
        }

        /// <summary>
        /// The struct comparer is created with the offline metadata, and its merged segment holds
        /// offsets relative to the struct start. Example: online absolute offset 10 with
        /// SourceOffset 4 gives a source of 14. An UnsupportedChange from the struct comparer is
        /// passed straight back.
        /// </summary>
        private EvaluationResult EvaluateStruct(
            IPlainMember onlineMember,
            IPlainMember offlineMember,
            ParameterArea sourceArea,
            ParameterArea destinationArea)
        {
            var structComparer = m_KeepValueComparerCreator.CreateStructTypeInfoComparer(m_OfflineDataBlockMetadata);
            var structComparerResult = structComparer.CompareStructs(onlineMember, offlineMember);
            if (structComparerResult.EvaluationResult == EvaluationResult.UnsupportedChange)
            {
                return structComparerResult.EvaluationResult;
            }

            // When comparing structs, all inner struct members are traversed and at the end merged to one combined struct member with the same start and end offset as 
            // the origianl struct.
            var structSegment = structComparerResult.StructMemberSegments.First();
            // Array members take their length from GetStructArrayLength for the source area
            // instead of the merged segment's length.
            var length = onlineMember.IsPlainMemberArray() ? onlineMember.GetStructArrayLength(sourceArea) : structSegment.GetLength(sourceArea);
            var segment = new CopyBlockMemorySegment(sourceArea, destinationArea, onlineMember.Offset.Absolute + structSegment.SourceOffset, offlineMember.Offset.Absolute + structSegment.DestinationOffset, length);
            AddToCopyBlockMemorySegmentsToRetain(segment);

            return structComparerResult.EvaluationResult;
        }

        /// <summary>
        /// Routes a segment to the list for its source area; a segment from any other area is
        /// dropped without error.
        /// </summary>
        private void AddToCopyBlockMemorySegmentsToRetain(ICopyBlockMemorySegment copyBlockMemorySegment)
        {
            switch (copyBlockMemorySegment.SourceArea)
            {
                case ParameterArea.BlockInterfaceClassic:
                    m_ClassicSegmentsToRetain.Add(copyBlockMemorySegment);
                    break;
                case ParameterArea.BlockInterfaceRetain:
                    m_RetainSegmentsToRetain.Add(copyBlockMemorySegment);
                    break;
                case ParameterArea.BlockInterfaceVolatile:
                    m_VolatileSegmentsToRetain.Add(copyBlockMemorySegment);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// After the evaluator accepts the member, the nested block's RID is read from the online
        /// member, its offline metadata is fetched within the current offline declaration, and a
        /// comparer from the creator evaluates that nested block in full.
        /// </summary>
        private EvaluationResult EvaluateMultiInstanceMember(
            IMultiInstanceMember onlineMember,
            IMultiInstanceMember offlineMember)
        {
            var multiInstanceEvaluationResult = m_KeepValueEvaluator.EvaluateMultiInstanceMember(onlineMember, offlineMember);
            if (multiInstanceEvaluationResult == EvaluationResult.UnsupportedChange)
            {
                return multiInstanceEvaluationResult;
            }

            var onlineDataType = onlineMember.GetStructureRefBase();
            var onlineRid = onlineDataType.RidOfNestedTypeInfo;
            var offlineTypeInfo = m_OmsPlusHelper.GetOfflineObjectMetadata(onlineRid, m_OfflineDataBlockMetadata.Declaration);
            var miComparer = m_KeepValueComparerCreator.CreateDataBlockTypeInfoComparer();
            var result = miComparer.DoesDbStructureModificationSupportKeepValues(offlineTypeInfo);
            // The instance is accepted only if its nested block is NoChange, so reaching the
            // return below always yields NoChange.
            if (result.EvaluationResult != EvaluationResult.NoChange)
            {
                return EvaluationResult.UnsupportedChange;
            }

            // Classic segments inside the instance are rejected because only retain and volatile
            // segments are shifted into this block.
            if (result.ClassicCopyBlockMemorySegments.Any())
            {
                return EvaluationResult.UnsupportedChange;
            }

            if (onlineMember.IsMultiInstanceMemberArray())
            {
                RetainArrayOfMultiInstanceCopyBlockMemorySegments(onlineMember, offlineMember, result);
            }
            else
            {
                RetainMultiInstanceCopyBlockMemorySegments(onlineMember, offlineMember, result);
            }

            return result.EvaluationResult;
        }

        /// <summary>
        /// Passes this member's retain and volatile offsets on each side to ShiftOffset, so the
        /// nested block's segments land at this instance's position; empty sequences are skipped.
        /// </summary>
        private void RetainMultiInstanceCopyBlockMemorySegments(
            IMultiInstanceMember onlineMember,
            IMultiInstanceMember offlineMember,
            KeepValueBlockResult multiInstanceEvaluationResult)
        {
            if (multiInstanceEvaluationResult.RetainCopyBlockMemorySegments.Any())
            {
                var retainSegments = multiInstanceEvaluationResult.RetainCopyBlockMemorySegments.ShiftOffset(onlineMember.Offset.Retain, offlineMember.Offset.Retain);
                m_RetainSegmentsToRetain.AddRange(retainSegments);
            }

            if (multiInstanceEvaluationResult.VolatileCopyBlockMemorySegments.Any())
            {
                var volatileSegments = multiInstanceEvaluationResult.VolatileCopyBlockMemorySegments.ShiftOffset(onlineMember.Offset.Volatile, offlineMember.Offset.Volatile);
                m_VolatileSegmentsToRetain.AddRange(volatileSegments);
            }
        }

        // For an array of multi_instances, the segments need to be replicated based on the total substructure size and the corresponding array index
        private void RetainArrayOfMultiInstanceCopyBlockMemorySegments(
            IMultiInstanceMember onlineMember,
            IMultiInstanceMember offlineMember,
            KeepValueBlockResult multiInstanceEvaluationResult)
        {
            // Each element's base offset is the member's offset plus the padding size times the
            // index, worked out separately for online and offline and for retain and volatile.
            // Example: a retain offset of 100 and a SizeRetain of 24 put element 2 at 148. The
            // element count comes from the online member; a count of zero adds nothing.
            var onlineFBPadding = onlineMember.GetFunctionBlockPadding();               
            var offlineFBPadding = offlineMember.GetFunctionBlockPadding();

            var arrayMemberCount = onlineMember.GetArrayMemberCount();
            for (uint i = 0; i < arrayMemberCount; ++i)
            {
                if (multiInstanceEvaluationResult.RetainCopyBlockMemorySegments.Any())
                {
                    var onlineOffset = onlineMember.Offset.Retain + onlineFBPadding.SizeRetain * i;
                    var offlineOffset = offlineMember.Offset.Retain + offlineFBPadding.SizeRetain * i;
                    var retainSegments = multiInstanceEvaluationResult.RetainCopyBlockMemorySegments.ShiftOffset(onlineOffset, offlineOffset);
                    m_RetainSegmentsToRetain.AddRange(retainSegments);
                }

                if (multiInstanceEvaluationResult.VolatileCopyBlockMemorySegments.Any())
                {
                    var onlineOffset = onlineMember.Offset.Volatile + onlineFBPadding.SizeVolatile * i;
                    var offlineOffset = offlineMember.Offset.Volatile + offlineFBPadding.SizeVolatile * i;
                    var volatileSegments = multiInstanceEvaluationResult.VolatileCopyBlockMemorySegments.ShiftOffset(onlineOffset, offlineOffset);
                    m_VolatileSegmentsToRetain.AddRange(volatileSegments);
                }
            }
        }

        /// <summary>
        /// Static check against the member's own data type; used on offline members both for added
        /// members and for matched plain members.
        /// </summary>
        private static bool DoesDataTypeSupportKeepValue(IFirstLevelMember member)
        {
            var typeStructure = member.GetMemberDataType();
            return s_SupportedDataTypes.Contains(typeStructure.Sdt);
        }

        /// <summary>
        /// Caches UnsupportedChange with empty segment arrays under the RID, so a later request for
        /// the same block returns at once without comparing again.
        /// </summary>
        private void UpdateCacheWithUnsupportedTypeResult(uint rid)
        {
            m_KeepValueCache.AddKeepValueBlockResult(rid, new KeepValueBlockResult(EvaluationResult.UnsupportedChange, System.Array.Empty<ICopyBlockMemorySegment>(), System.Array.Empty<ICopyBlockMemorySegment>(), System.Array.Empty<ICopyBlockMemorySegment>()));
        }
    }
}
