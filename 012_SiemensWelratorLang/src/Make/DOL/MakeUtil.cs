/*
 * Provides helpers for a make (compile) run of PLC blocks. They warm up a controller before
 * compiling, update a block's make-level flags from a compile result, store and read sequence ids
 * and next-compile sequences, map make states to compile return values and back, and decide
 * whether an instance data block must be recompiled. A list of next sequences is kept as one
 * space-separated string: MergeConsecutiveNumbers writes it in a compressed form, where a run of
 * numbers becomes its first value followed by its negated last value, and ExpandRanges reads it
 * back. SetSeqID caches attribute metadata in static fields, which ResetCachedMeta clears.
 * SelectSequenceQuery prepares one query per working context to find blocks by sequence number and
 * start index, and ExistSeq uses that query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// Helper class for Make implementation.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1642:ConstructorSummaryDocumentationMustBeginWithStandardText", Justification = "ConstructorSummaryDocumentationMustBeginWithStandardText is suppressed for this file")]
    internal static class MakeUtil
    {
        public const int DefaultSeqNo = 0;
        public const int DeltaSeqNo = 8;
        /// <summary>
        /// Sentinel id that SetSeqID and SetSeqIDForTRef treat as a request to resequence instead
        /// of a number to store.
        /// </summary>
        public const int ResequenceSeqID = -1;

        /// <summary>
        /// IMakeData attribute-set metadata, read from the context of the first block passed to
        /// SetSeqID and then reused for all later blocks until ResetCachedMeta clears it.
        /// </summary>
        private static IAttributeSetInfo s_MakeAttributeSetInfo;
        /// <summary>
        /// Three-slot buffer reused by every SetSeqID call: slots 0 and 1 are overwritten with
        /// SeqNo and SeqIndex on each call, while slot 2 is built once with a null
        /// RenameBlockingIdents.
        /// </summary>
        private static AttributeValueInfo[] s_SeqIdValues;

        /// <summary>
        /// Marker registered as a service on the PLC, so that later WarmUpCompile calls on the same
        /// PLC return before loading anything.
        /// </summary>
        private sealed class LoadClusterDone
        {
            public LoadClusterDone()
            {
            }
        }

        /// <summary>
        /// Preloads library metadata and the controller's object cluster before compiling. It
        /// proceeds only for a rebuild whose scope is above Entire, or for any safety PLC; in every
        /// other case it returns at once. Throws ArgumentNullException for a null selection.
        /// </summary>
        public static void WarmUpCompile(MakeSelection selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            VELVOTROInfo plc = selection.PLC;
            if (!selection.Rebuild || selection.Scope <= MakeScope.Entire)
            {
                if (!plc.IsSafetyPlc)
                {
                    return;
                }
            }

            if (plc.TryGetService<LoadClusterDone>() != null)
            {
                return;
            }

            // The marker is added before the loading steps, so a later call returns early even if
            // one of the steps below throws.
            plc.AddService<LoadClusterDone>(new LoadClusterDone());

            VelvoTroLibTargetAccessInternal plAccess = plc.PlcLibrary as VelvoTroLibTargetAccessInternal;
            if (plAccess != null)
            {
                // Library meta loading is started first, then the controller cluster is loaded to
                // depth 10, then the lookup cache is filled.
                plAccess.LoadMetaAsync();
            }

            // With no controller target the cluster load is skipped, but the library steps still
            // run.
            plc.ControllerTarget?.LoadCluster(new LoadParams() { ClusterDepth = 10 });
            if (plAccess != null)
            {
                plAccess.FillLookupCache();
            }

            if (plAccess != null)
            {
                // One lookup of a fixed library element id; its result is discarded.
                plAccess.LookupInLibrary(new PlcLibElementVersionId("e1abdd20-c0b2-41a8-b93b-3eb5dce20d6b"), null);
            }
        }

        /// <summary>
        /// Updates the make-level flags of the block being made once its compile has ended with
        /// result. setValue gathers flags to set and resetValue gathers flags to clear, and both
        /// are applied together in one UpdateMakeLevel call at the end. Throws ArgumentException
        /// when the context is null, has no current item, or that item has no core object.
        /// </summary>
        public static void ResetMakeLevel(this IMakeContext makeContext, MakeState result)
        {
            var target = makeContext?.CurrentMakeItem;

            ICoreObject t = target?.CoreObject;

            if (t == null)
            {
                throw new ArgumentException("No block set in makeContext", "makeContext");
            }

            var expando = t.GetIECPLExpandoData();
            // These four flags go into setValue for every result. On failure BeingMade is also
            // added to resetValue, and UpdateMakeLevel decides which of the two applies.
            MakeLevel setValue = MakeLevel.BeingMade | MakeLevel.NameValid | MakeLevel.Renumbered | MakeLevel.CodeValid;
            // A consistent compile clears PreferablyRenumbered and adds offset, accessibility and
            // caller flags to setValue whatever the result; the failure branch below may still
            // reset some of them.
            if (makeContext.Selection.IsConsistentCompile)
            {
                expando.SetAttribute("PreferablyRenumbered", null);
                setValue |= MakeLevel.MajorCodeModification | MakeLevel.FunctionAccessible | MakeLevel.OffsetsValid | MakeLevel.AffectMyCallers;
            }
            else if (makeContext.Selection.Scope == MakeScope.Entire && result.IsSuccess())
            {
                setValue |= MakeLevel.OffsetsValid;
            }
            MakeLevel resetValue = 0;
            // On failure the flags to clear depend on IMakeData. A library-out-of-date interface
            // clears both OffsetsValid and FunctionAccessible. Invalid offsets, an unknown
            // interface type or a CheckSuccess result clear OffsetsValid only.
            if (!result.IsSuccess())
            {
                resetValue |= MakeLevel.BeingMade | MakeLevel.AffectMyCallers;
                var makeData = t.GetAttributeSet<IMakeData>();
                if (makeData.InterfaceState.Has(InterfaceState.LibOutOfDate))
                {
                    resetValue |= MakeLevel.OffsetsValid | MakeLevel.FunctionAccessible;
                }
                else if (!makeData.OffsetsValid || makeData.InterfaceTypeUnknown || result == MakeState.CheckSuccess)
                {
                    resetValue |= MakeLevel.OffsetsValid;
                }

                // A graph-language block that fails never keeps OffsetsValid: the flag is removed
                // from setValue and added to resetValue. This also overrides the
                // consistent-compile case.
                if (target.IsGraphBlock())
                {
                    setValue &= ~MakeLevel.OffsetsValid;
                    resetValue |= MakeLevel.OffsetsValid;
                }
            }
            else
            {
                // On success the out-of-date and inconsistent-callee markers are removed from the
                // expando data.
                t.SetIECPLExpandoData("KHP_OutOfDate", null);
                t.SetIECPLExpandoData("CalleeList_IsInconsistent", null);
                if (makeContext.Selection.Scope == MakeScope.AdHoc)
                {
                    // In AdHoc scope, a successful organization block or graph block gets
                    // OffsetsValid and FunctionAccessible, and MarkCallersForMake is called on it
                    // with OffsetsValid and BeingMade.
                    if (target.Blocktype == BlockClass.Organizationblock || target.IsGraphBlock())
                    {
                        setValue |= MakeLevel.OffsetsValid | MakeLevel.FunctionAccessible;
                        t.MarkCallersForMake(MakeLevel.OffsetsValid, MakeLevel.BeingMade, false);
                    }
                }

                // This runs for blocks that are unprotected or not user read-only. If a
                // LastInterfaceModified value is stored and differs from the block's current
                // interface timestamp, OffsetsValid is cleared.
                if (target.ObjectState.ProtectionLevel == ProtectionLevel.None || !target.ObjectState.IsUserReadOnly)
                {
                    var lastInterfaceModified = expando.GetAttribute<DateTime>("LastInterfaceModified");
                    if (!lastInterfaceModified.IsDefault() && lastInterfaceModified != t.GetAttributeSet<ITimestampData>().InterfaceModified)
                    {
                        resetValue |= MakeLevel.OffsetsValid;
                    }
                }
            }

            // PreviousBlockNumber is cleared after the flags are applied, for every result.
            t.UpdateMakeLevel(resetValue, setValue);
            expando.SetAttribute("PreviousBlockNumber", null);
        }

        public static bool IsGraphBlock(this IIECPLObject block)
        {
            // True only for a code block whose language is in the graph family; every other
            // object, and null, gives false.
            return block is ICodeBlock codeBlock && ((IBlockBase)codeBlock).Language.IsGraphLanguageFamily();
        }

        /// <summary>
        /// Ob Block mit Identifikatoren übersetzt werden soll (Makefunktion sw2mk).
        /// </summary>
        public static bool ShouldMakeInterfaceWithIdents(this ICoreObject block)
        {
            // Level must pass Has for the combined OffsetsValid and FunctionAccessible mask;
            // otherwise the result is false and the interface state is not read.
            if (!block.GetAttributeSet<IMakeData>().Level.Has(MakeLevel.OffsetsValid | MakeLevel.FunctionAccessible))
            {
                return false;
            }

            var state = block.GetAttributeSet<IMakeData>().InterfaceState;
            // Any one of the four interface-state flags is enough to return true.
            return state.HasAny(InterfaceState.LibOutOfDate | InterfaceState.TextGUIDNcns | InterfaceState.GlobalSourceGUIDncns | InterfaceState.CdbFingerprintNcns);
        }

        /// <summary>
        /// Ob Block neu numeriert oder umbenannt wurde.
        /// </summary>
        public static bool IsBlockRenumberedOrRenamed(this ICoreObject block)
        {
            // Uses HasAny, so either NameValid or Renumbered on its own makes this true.
            return block.GetMakeLevel().HasAny(MakeLevel.NameValid | MakeLevel.Renumbered);
        }

        public static void ResetCachedMeta()
        {
            // After this, the next SetSeqID call reads the metadata again from that block's
            // context and rebuilds the buffer.
            s_MakeAttributeSetInfo = null;
            s_SeqIdValues = null;
        }

        /// <summary>
        /// Stores a packed sequence id on a block. The sentinel -1 only sets SeqNo to
        /// ushort.MaxValue and leaves SeqIndex and RenameBlockingIdents unchanged. Any other id is
        /// split by MakeUtilities into SeqNo and SeqIndex, and both are written in one
        /// SetAttributes call together with a null RenameBlockingIdents.
        /// </summary>
        public static void SetSeqID(this ICoreObject block, int seqID)
        {
            var makeData = block.GetAttributeSet<IMakeData>();
            if (seqID == MakeUtil.ResequenceSeqID)
            {
                makeData.SeqNo = ushort.MaxValue;
            }
            else
            {
                if (s_MakeAttributeSetInfo == null)
                {
                    s_MakeAttributeSetInfo = block.Context.Meta.GetAttributeSet(typeof(IMakeData).FullName);

                    s_SeqIdValues = new AttributeValueInfo[3];
                    s_SeqIdValues[2] = new AttributeValueInfo(s_MakeAttributeSetInfo, "RenameBlockingIdents", null);
                }

                s_SeqIdValues[0] = new AttributeValueInfo(s_MakeAttributeSetInfo, "SeqNo", MakeUtilities.GetSeqNo(seqID));
                s_SeqIdValues[1] = new AttributeValueInfo(s_MakeAttributeSetInfo, "SeqIndex", MakeUtilities.GetSeqIndex(seqID));
                // Writing null to RenameBlockingIdents here removes any next-compile sequence
                // string stored earlier by SetNextCompileSeq.
                block.SetAttributes(s_SeqIdValues);
            }
        }

        /// <summary>
        /// For a type reference, -1 forces the make sequence to be recreated on the target; any
        /// other id is written as the MakeSeqId expando attribute on each version element that is
        /// enumerated.
        /// </summary>
        public static void SetSeqIDForTRef(this ICoreObject tref, int seqID)
        {
            if (seqID == MakeUtil.ResequenceSeqID)
            {
                tref.ForceRecreateMakeSequenceOnTarget();
            }
            else
            {
                var versions = tref.EnumerateAllVersionElements();
                foreach (var version in versions)
                {
                    version.SetExpandoAttribute("MakeSeqId", seqID);
                }
            }
        }

        public static void SetNextCompileSeq(this ICoreObject block, List<DataCollection.Tasks.Sequence> nextSequences)
        {
            // Sorts the caller's list in place by No, then compresses the numbers. For Nos 3, 4,
            // 5, 7 the stored string is "3 -5 7", and for 3, 4, 7 it is "3 4 7".
            nextSequences.Sort((x, y) => (x.No - y.No));
            block.SetNextCompileSeq(string.Join(" ", nextSequences.Select(b => b.No).MergeConsecutiveNumbers()));
        }

        /// <summary>
        /// Input must be in ascending order. current holds the value that would extend the running
        /// run, and merging counts how many followers the run has collected. A run with one
        /// follower is written as that plain number; a run with two or more is written as the
        /// negated last value. Duplicates are written again unchanged, so 3, 3, 4 gives 3 3 4.
        /// </summary>
        private static IEnumerable<int> MergeConsecutiveNumbers(this IEnumerable<int> seq)
        {
            int current = int.MinValue;
            int merging = 0;
            foreach (int n in seq)
            {
                if (n == current)
                {
                    ++current;
                    ++merging;
                    continue;
                }

                if (merging != 0)
                {
                    // There was some consecutive int. If 1, then output self else output neg to indicate continuation.
                    yield return merging == 1 ? current - 1 : -current + 1;
                    merging = 0;
                }

                // output the non consecutive value.
                yield return n;
                // The next value continues this run only if it equals n + 1.
                current = n + 1;
            }

            // Writes out a run that is still open when the input ends.
            if (merging != 0)
            {
                yield return merging == 1 ? current - 1 : -current + 1;
            }
        }

        public static void SetNextCompileSeq(this ICoreObject block, string nextSequences)
        {
            var makeData = block.GetAttributeSet<IMakeData>();
            // A string of 512 characters or more is not stored, and the previous
            // RenameBlockingIdents value stays in place.
            if (nextSequences.Length < 512)
            {
                makeData.RenameBlockingIdents = nextSequences;
            }
        }

        /// <summary>
        /// Recovers the stored next Compile sequence from an object.
        /// </summary>
        /// <returns>A compile sequence as stored in RenameBlockingIdents</returns>
        public static string GetNextCompileSeqString(this ICoreObject block)
        {
            var makeData = block.GetAttributeSet<IMakeData>();
            return makeData.RenameBlockingIdents;
        }

        /// <summary>
        /// Reads the block's stored next-compile string and expands it into the individual sequence
        /// numbers.
        /// </summary>
        public static IEnumerable<int> EnumerateNextCompileSeq(this ICoreObject block)
        {
            string b = block.GetNextCompileSeqString();
            return EnumerateNextCompileSeq(b);
        }

        public static IEnumerable<int> EnumerateNextCompileSeq(string nextSeqs)
        {
            // A null or empty string gives no numbers. Otherwise each space-separated token is
            // parsed with int.Parse during enumeration, so an empty or non-numeric token throws
            // FormatException at that point.
            if (nextSeqs.IsNullOrEmpty())
            {
                return Enumerable.Empty<int>();
            }

            return nextSeqs.Split(' ').Select(int.Parse).ExpandRanges();
        }

        /// <summary>
        /// Reverses MergeConsecutiveNumbers. A non-negative number is yielded and remembered as the
        /// start. A negative number -k yields each value after the start up to k, so "3 -5 7" gives
        /// 3, 4, 5, 7. A negative value with no start throws InvalidOperationException, and so does
        /// a second negative in a row, because the start is reset after each range.
        /// </summary>
        private static IEnumerable<int> ExpandRanges(this IEnumerable<int> seq)
        {
            int prev = -1;
            foreach (int n in seq)
            {
                if (n >= 0)
                {
                    yield return n;
                    prev = n;
                }
                else
                {
                    if (prev < 0)
                    {
                        throw new InvalidOperationException();
                    }

                    int upperLimit = -n;
                    while (prev < upperLimit)
                    {
                        yield return ++prev;
                    }

                    //reset for definig  sequences, allows 2-5 2-5 1-13
                    prev = -1;
                }
            }
        }

        /// <summary>
        /// Appends another stored sequence string after a space. An empty addition leaves the total
        /// unchanged, and an empty total is replaced by the addition. The result may hold
        /// overlapping ranges, such as "2 -5 1 -13", and ExpandRanges reads these as 2 to 5
        /// followed by 1 to 13.
        /// </summary>
        public static void MergeNextCompileSeq(ref string overallNextCompileSeqs, string nextCompileSeqs)
        {
            if (nextCompileSeqs.IsNullOrEmpty())
            {
                return;
            }

            overallNextCompileSeqs = overallNextCompileSeqs.IsNullOrEmpty() ? nextCompileSeqs : overallNextCompileSeqs + " " + nextCompileSeqs;
        }

        public static bool ExistSeq(this VELVOTROInfo plc, ushort seqNo)
        {
            // Runs the sequence query from index 0 and takes only the first block found.
            ICoreObject firstSeqBlock = new SelectSequenceQuery(plc).Run(plc, seqNo, 0).FirstOrDefault();
            return firstSeqBlock != null;
        }

        [ExcludeFromCodeCoverage]
        public static string ToString(IEnumerable<ICoreObject> blockList)
        {
            return string.Join(", ", blockList.Select(o => o.GetName()).ToArray());
        }

        [ExcludeFromCodeCoverage]
        public static string ToString(IEnumerable<Compilable> blockList)
        {
            return string.Join(", ", blockList.Select(o => o.Name).ToArray());
        }

        /// <summary>
        /// Converts a <see cref="MakeState"/> value to the corresponding <see cref="CompileReturnValue"/> value.
        /// </summary>
        /// <param name="state">The <see cref="MakeState"/> instance.</param>
        /// <returns>A <see cref="CompileReturnValue"/> instance if <paramref name="state"/> can be mapped to an instance of that type.</returns>
        /// <exception cref="NotSupportedException">Is thrown if <paramref name="state"/> can not be mapped to a <see cref="CompileReturnValue"/> instance.</exception>
        public static CompileReturnValue ToCompileResult(this MakeState state)
        {
            // CheckSuccess and CheckError both map to ClientCheckedFailed, so converting back with
            // ToMakeState gives CheckError for either of them. Unlisted states throw
            // NotSupportedException.
            switch (state)
            {
                case MakeState.Unused:
                    return CompileReturnValue.NotUsed;
                case MakeState.Success:
                    return CompileReturnValue.Success;
                case MakeState.SuccessWithWarnings:
                    return CompileReturnValue.SuccessWithWarnings;
                case MakeState.CheckSuccess:
                case MakeState.CheckError:
                    return CompileReturnValue.ClientCheckedFailed;
                case MakeState.CheckException:
                    return CompileReturnValue.ServerCheckedFailed;
                case MakeState.HasErrors:
                    return CompileReturnValue.Failed;
                default:
                    throw new NotSupportedException(state.ToString() + ": no mappable to CompileReturnValue");
            }
        }

        /// <summary>
        /// Converts a <see cref="CompileReturnValue"/> value to the corresponding <see cref="MakeState"/> values.
        /// </summary>
        /// <param name="state">The <see cref="CompileReturnValue"/> instance.</param>
        /// <returns>A <see cref="MakeState"/> instance if <paramref name="state"/> can be mapped to an instance of that type.</returns>
        /// <exception cref="NotSupportedException">Is thrown if <paramref name="state"/> can not be mapped to a <see cref="MakeState"/> instance.</exception>
        public static MakeState ToMakeState(this CompileReturnValue state)
        {
            switch (state)
            {
                case CompileReturnValue.NotUsed:
                    return MakeState.Unused;
                case CompileReturnValue.Success:
                    return MakeState.Success;
                case CompileReturnValue.SuccessWithWarnings:
                    return MakeState.SuccessWithWarnings;
                case CompileReturnValue.Failed:
                    return MakeState.HasErrors;
                case CompileReturnValue.ServerCheckedFailed:
                    return MakeState.CheckException;
                case CompileReturnValue.ClientCheckedFailed:
                    return MakeState.CheckError;
                default:
                    throw new NotSupportedException(state.ToString() + ": no mappable to MakeState");
            }
        }

        public static bool IsSuccess(this MakeState state)
        {
            // Relies on the declaration order of MakeState: every value up to and including
            // SuccessWithWarnings counts as success.
            return state <= MakeState.SuccessWithWarnings;
        }

        public static bool HasChildren(this IMessageCell msg)
        {
            var childrenMessage = msg?.ChildrenMessage;
            // A null message or a null children list gives false.
            return childrenMessage != null && childrenMessage.Count != 0;
        }

        public static bool HasCompileUnits(this ICoreObject block)
        {
            if (block == null)
            {
                return false;
            }

            // Code blocks always have compile units, and a technological data block has them only
            // when it links to sources. Every other type, and null, gives false.
            var blockType = block.GetObjectType().Id;
            if (blockType == CodeBlockData.TypeId)
            {
                return true;
            }

            if (blockType == TechnologicalDataBlockData.TypeId)
            {
                return block.HasLinks(Parent4SourceData.Sources);
            }

            return false;
        }

        /// <summary>
        /// Returns a disposable scope for compile feedback. When updateCalls is set and the block
        /// is IBlockInternal, the result comes from ReplaceFeedbackContext with the logger's IECPL
        /// feedback context; every other case returns a no-op disposable. logger is checked for
        /// null only when updateCalls is true.
        /// </summary>
        public static IDisposable PrepareFeedbackContext(this IBlock block, bool updateCalls, IMakeLoggingInternal logger)
        {
            if (!updateCalls)
            {
                return OnDispose.DoNothing();
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            var blockInternal = block as IBlockInternal;
            if (blockInternal != null)
            {
                return blockInternal.ReplaceFeedbackContext(logger.GetIecplFeedbackContext());
            }

            return OnDispose.DoNothing();
        }

        public static void CalculateFingerprints(IIECPLObject iecplObject, bool success)
        {
            // Without a fingerprint container nothing happens. Otherwise all program runtime
            // fingerprints are invalidated first, then recomputed through IUpdateFingerprints
            // after a success, or for a code block even after a failure.
            var fingerprintContainer = iecplObject.CoreObject.GetService<IFingerprintContainer>();
            if (fingerprintContainer != null)
            {
                fingerprintContainer.InvalidateFingerprints(FingerprintLists.AllProgramRuntimeFingerprints);

                if (success || iecplObject is ICodeBlock)
                {
                    var updater = iecplObject.CoreObject.GetService<IUpdateFingerprints>();
                    updater?.Update();
                }
            }
        }

        public static bool CanBeReferenced(this BlockClass bt)
        {
            // Accepts exactly the block classes accepted by InterfaceCanBeAggregated.
            return bt.InterfaceCanBeAggregated();
        }

        public static bool InterfaceCanBeAggregated(this BlockClass bt)
        {
            // Six block classes qualify; every other class, ExternalUDT included, gives false.
            switch (bt)
            {
                case BlockClass.FunctionBlock:
                case BlockClass.UDT:
                case BlockClass.SystemIdb:
                case BlockClass.InternalIdb:
                case BlockClass.InternalFunctionBlockTemplate:
                case BlockClass.WelratorIdb:
                    return true;

                default:
                    return false;
            }
        }

        public static ProgrammingLanguage GetBlockLanguage(this ICoreObject block)
        {
            return block.GetAttributeSet<IGeneralBlockSourceData>().BlockLanguage;
        }

        public static bool IsProgramBlocksFolder(ICoreObject folderObject)
        {
            // True only for a folder of exact type FolderData whose subtype is
            // ProgramBlocksFolder.
            if (!IsSystemFolder(folderObject, false))
            {
                return false;
            }

            var subID = folderObject.GetCoreSubtype();
            if (subID == "ProgramBlocksFolder")
            {
                return true;
            }

            return false;
        }

        public static bool IsSystemFolder(ICoreObject folderObject, bool includeUnitsFolder = true)
        {
            // The object type must match FolderData exactly. Program units folders count only when
            // includeUnitsFolder is true, which is the default.
            if (folderObject == null || !folderObject.IsExactTypeOf(FolderData.TypeId))
            {
                return false;
            }

            string subID = folderObject.GetCoreSubtype();
            switch (subID)
            {
                case "ProgramBlocksFolder":
                case "TechnologicalParamFolder":
                case "ControllerDataTypeFolder":
                    return true;

                case "ProgramUnitsFolder":
                    return includeUnitsFolder;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Decides whether an instance data block must be recompiled against its source object, and
        /// returns true at the first reason found: the source is an IEC DB; its interface timestamp
        /// is newer for data types or just different for other sources; the referenced type number
        /// or class differs; or, for IEC FBs, the library version is not valid. A data block
        /// without a source object gives false.
        /// </summary>
        public static bool CheckIDB4Compile(IDataBlock dataBlock)
        {
            IIECPLObject sourceObject = dataBlock?.SourceObject;
            if (sourceObject == null)
            {
                return false;
            }

            if (sourceObject.Kind == BlockKind.IEC_DB)
            {
                return true;
            }

            if (sourceObject as IUserDataType != null || sourceObject as ISystemDataType != null)
            {
                // For user and system data types only a newer source timestamp counts; an older
                // one does not force a recompile.
                if (DateTime.Compare(dataBlock.TimeStamps.InterfaceModified, sourceObject.TimeStamps.InterfaceModified) < 0)
                {
                    return true;
                }
            }
            else
            {
                if (sourceObject.TimeStamps.InterfaceModified != dataBlock.TimeStamps.InterfaceModified)
                {
                    return true;
                }
            }

            BlockId idbType = dataBlock.DatablockType.OfType;

            // An ExternalUDT source is compared as UDT, so an instance typed as a UDT with the
            // same number still matches it.
            BlockClass universalBlockClass = sourceObject.Blocktype == BlockClass.ExternalUDT
                ? BlockClass.UDT
                : sourceObject.Blocktype;
            if (idbType.Number != sourceObject.Number || idbType.BlockClass != universalBlockClass)
            {
                return true;
            }

            if (sourceObject.Kind == BlockKind.IEC_FB)
            {
                if (sourceObject.PLC.PlcLibrary.IsValid(sourceObject.PlcLibraryInfo.VersionGuid, null) != ValidationResult.Valid)
                {
                    return true;
                }

                // Internal/SystemFB can depend on cpu version and hence needs not to be recompiled on library changes.
                if ((sourceObject is ISystemDataType) || (sourceObject is IInternalFunctionBlockTemplate))
                {
                    return false;
                }
            }

            // Every other source falls back to comparing protection levels.
            return sourceObject.ObjectState.ProtectionLevel != dataBlock.ObjectState.ProtectionLevel;
        }

        internal static ICoreObject GetInterfaceRootObject(this ICoreObject block, out bool isUserRoot)
        {
            // Prefers the user root part and sets isUserRoot to true. Otherwise it falls back to
            // the library root part, which may be null, with isUserRoot left false.
            isUserRoot = false;
            ICoreObject root = block.GetUserRootPart();
            if (root != null)
            {
                isUserRoot = true;
            }
            else
            {
                root = block.GetLibraryRootPart();
            }

            return root;
        }

        /// <summary>
        /// Returns the type infos for six block-like object types in a fixed order, each taken as
        /// returned by GetObjectType. Throws ArgumentNullException for null meta info.
        /// </summary>
        public static IObjectTypeInfo[] GetMetaTypeFilter(IMetaInfo metaInfo)
        {
            if (metaInfo == null)
            {
                throw new ArgumentNullException("metaInfo");
            }

            var filteredTypeIds = new[]
            {
                metaInfo.GetObjectType(UserTypeData.TypeId),
                metaInfo.GetObjectType(CodeBlockData.TypeId),
                metaInfo.GetObjectType(DataBlockData.TypeId),
                metaInfo.GetObjectType(FunctionBlockTemplateData.TypeId),
                metaInfo.GetObjectType(TechnologicalDataBlockData.TypeId),
                metaInfo.GetObjectType(SystemDatatypeData.TypeId),
            };

            return filteredTypeIds;
        }
    }

    /// <summary>
    /// Selects code blocks with the given sequence number.
    /// NEVER CALL IN PARALLEL FOR THE SAME TARGET!!!
    /// The query is lazy evaluated.
    /// </summary>
    internal sealed class SelectSequenceQuery
    {
        /// <summary>
        /// Builds and prepares the query.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1642:ConstructorSummaryDocumentationMustBeginWithStandardText", Justification = "ConstructorSummaryDocumentationMustBeginWithStandardText is suppressed for this file")]
        public SelectSequenceQuery(VELVOTROInfo plc)
        {
            // Only the first instance for a working context registers itself as a service and
            // prepares the query. Later instances copy that prepared query, so all of them share
            // one IQueryExpression whose parameters Run overwrites. Throws ArgumentNullException
            // when the plc or its controller target is null.
            var target = plc?.ControllerTarget;

            if (target == null)
            {
                throw new ArgumentNullException("plc");
            }

            var workingContext = target.DlcLocater().WorkingContext;
            var cached = (SelectSequenceQuery)workingContext.GetService(typeof(SelectSequenceQuery));
            if (cached != null)
            {
                m_Query = cached.m_Query;
                return;
            }

            workingContext.AddService(typeof(SelectSequenceQuery), this);
            // Selects blocks with the given SeqNo and a SeqIndex at or above the start index,
            // ordered by SeqIndex.
            string stmt = target.SelectAllBlocks() + " WHERE block.IMakeData.SeqNo = $seqNo" +
                                                     "   AND block.IMakeData.SeqIndex >= $fromIndex" +
                                                     " ORDER BY block.IMakeData.SeqIndex";
            var context = target.Context;
            m_Query = context.CreateQuery(stmt);
            context.PrepareQuery(m_Query);
        }

        /// <summary>
        /// Writes both parameters into the shared query, then runs it on the controller target of
        /// the plc passed to this call.
        /// </summary>
        public IEnumerable<ICoreObject> Run(VELVOTROInfo plc, ushort seqNo, ushort fromSeqIndex)
        {
            if (plc?.ControllerTarget == null)
            {
                throw new ArgumentNullException("plc");
            }

            m_Query.Parameters["seqNo"].Value = seqNo;
            m_Query.Parameters["fromIndex"].Value = fromSeqIndex;
            return plc.ControllerTarget.RunQuery(m_Query);
        }

        /// <summary>
        /// The prepared query created by the first instance for the working context and shared with
        /// every later instance.
        /// </summary>
        private readonly IQueryExpression m_Query;
    }
}
