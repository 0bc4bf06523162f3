/*
 * Checks, after an error-free compile of the Plc or Units scope, that the callee list stored in
 * each in-scope code block still matches the current signatures of the blocks it calls. Signatures
 * are looked up per runtime id and cached in m_RidSignatureDict. The dictionary is created once in
 * the constructor and is not cleared by Execute, so entries carry over across blocks and across
 * calls. A null entry means no usable signature and counts as inconsistent. Each inconsistent
 * caller is invalidated, or flagged out of date if know-how protected. All of them are then named
 * in one general error, and the task fails without aborting the make.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;
using Siemens.Welrator.Lang.Compiler.DOL.BlockLogic._BusinessLogic._BlockCompiler.ParallelCompile;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.SPL.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying
{
    internal class CheckCalleeListTask : IGlobalEnvironmentModifyingTask
    {
        private readonly IIdentManagerProgramXRef m_ImXRef;
        private readonly IGenericAttributeSet m_IECPLExpandoData;
        /// <summary>
        /// Keyed by the uint value of the callee's RId2, built from block class and number. The
        /// value is the callee's signature, or null when none could be chosen.
        /// </summary>
        private readonly PEDictionary<uint, ulong?> m_RidSignatureDict;

        /// <inheritdoc />
        public TaskPriority Priority { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckCalleeListTask"/> class.
        /// </summary>
        /// <param name="priority">The task priority.</param>
        /// <param name="iecplExpandoData">The IECPL expando attributes from the PLC.</param>
        /// <param name="imXRef">The identManager cross reference map.</param>
        public CheckCalleeListTask(TaskPriority priority, IIdentManagerProgramXRef imXRef, IGenericAttributeSet iecplExpandoData)
        {
            Priority = priority;
            m_ImXRef = imXRef ?? throw new ArgumentNullException(nameof(imXRef));
            m_IECPLExpandoData = iecplExpandoData ?? throw new ArgumentNullException(nameof(iecplExpandoData));
            m_RidSignatureDict = new PEDictionary<uint, ulong?>();
        }

        /// <inheritdoc />
        public EnvironmentModifyingMakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            if (blockContainer == null)
                throw new ArgumentNullException(nameof(blockContainer));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var currentScope = context.Selection.Scope;
            // With compile errors or any other scope, the check is skipped and the task succeeds.
            if (!context.CompileHasErrors && (currentScope == ParallelMakeScope.Plc || currentScope == ParallelMakeScope.Units))
            {
                var inconsistentBlocks =
                    GetInconsistentBlocks(blockContainer.AllBlocks, GetCodeBlocksInScope(blockContainer));
                if (inconsistentBlocks.Count > 0)
                {
                    context.Logger.LogGeneralError(
                        "FeedbackBlocklogic",
                        "BL_COMPILE_BLOCK_CALLEELIST_IS_INCONSISTENT",
                        new MessageCellParameters(null, string.Join(",", inconsistentBlocks)));
                    // Failure is reported, but the make is not aborted.
                    return new EnvironmentModifyingMakeTaskResult { Success = false, AbortMake = false };
                }
            }

            return new EnvironmentModifyingMakeTaskResult { Success = true, AbortMake = false };
        }

        private static IEnumerable<IPlusCodeBlock> GetCodeBlocksInScope(IReadOnlyBlockContainer blockContainer)
        {
            // Fb0 and Template blocks are excluded here, matching the skip of those callee types
            // in IsCalleeListConsistent.
            var blocks = blockContainer.GetAllObjectsInScope(b =>
                b.BlockClass != BlockClass.Fb0 && b.BlockClass != BlockClass.Template);
            return blocks.Select(b => b.IECPLObject).OfType<IPlusCodeBlock>();
        }

        private List<string> GetInconsistentBlocks(IReadOnlyCollection<IBlockInfo> allBlocks, IEnumerable<IPlusCodeBlock> codeBlocksToCheck)
        {
            var inconsistentBlocks = new List<string>();
            var calleeListHelper = new CalleeListHelper();

            foreach (var codeBlock in codeBlocksToCheck)
            {
                // A protected, out-of-date block is skipped unless its kind is Absolute.
                if (MakeUtilities.IsS7ObjectProtectedOutOfDate(codeBlock) && codeBlock.Kind != BlockKind.Absolute)
                {
                    continue;
                }

                IList<CalleeListEntry> calleeList = calleeListHelper.DisassembleCalleeList(codeBlock);
                if (!IsCalleeListConsistent(allBlocks, calleeList))
                {
                    // For a library block, the LastLibVersionChange attribute on the PLC's expando
                    // data is cleared to null.
                    if (codeBlock.Kind == BlockKind.Library)
                    {
                        m_IECPLExpandoData.SetAttribute("LastLibVersionChange", null);
                    }

                    // A know-how protected block cannot simply be invalidated, so it is flagged
                    // KHP_OutOfDate and its body is excluded from the make. Other blocks get
                    // ChangeState.Invalid.
                    if (codeBlock.IsKnowHowProtectionActive())
                    {
                        codeBlock.CoreObject.SetIECPLExpandoData("KHP_OutOfDate", true);
                        codeBlock.BuildInfo.SetMakeBody(false);
                    }
                    else
                    {
                        codeBlock.CurrentChangeState = ChangeState.Invalid;
                    }

                    // Extended names are collected and later joined with commas into the error
                    // message.
                    inconsistentBlocks.Add(codeBlock.GetExtendedName());
                }
            }

            return inconsistentBlocks;
        }

        private bool IsCalleeListConsistent(IReadOnlyCollection<IBlockInfo> allBlocks, IList<CalleeListEntry> calleeList)
        {
            // Returns false at the first failing entry, and true for an empty callee list.
            foreach (var calleeListEntry in calleeList)
            {
                BlockClass type = BlockUtilities.OperandTypeToBlockType(calleeListEntry.BlockType);
                if (type == BlockClass.Fb0 || type == BlockClass.Template)
                {
                    continue;
                }

                var rid = new RId2(type, calleeListEntry.BlockNumber);
                if (!m_RidSignatureDict.TryGetValue((uint)rid, out var blockSignature))
                {
                    // On a cache miss, all blocks are scanned linearly for the same class and
                    // number.
                    var candidates = allBlocks.Where(b => b.BlockClass.Equals(type) && b.IECPLObject.Number.Equals((int)calleeListEntry.BlockNumber)).ToList();
                    if (!candidates.Any())
                    {
                        // With no matching block the caller is inconsistent, and nothing is
                        // cached, so the next lookup for this id scans again.
                        return false;
                    }

                    if (candidates.Count == 1)
                    {
                        var candidate = candidates.First();
                        blockSignature = GetBlockSignature(candidate);
                        m_RidSignatureDict.Add((uint)rid, blockSignature);
                    }
                    else
                    {
                        // Later candidates overwrite earlier ones. With candidates [other block,
                        // in-use safety library element], the first sets null and the second then
                        // stores its signature. In the reverse order the final value is null,
                        // which makes the caller inconsistent. If every candidate is a safety
                        // library element that is not in use, no entry is written and the lookup
                        // below yields null.
                        foreach (var candidate in candidates)
                        {
                            var coreObjectCandidate = candidate.IECPLObject.CoreObject;
                            if (candidate.IsLibElement() && IsInsideSafetyLibFolder(coreObjectCandidate))
                            {
                                blockSignature = GetBlockSignature(candidate);
                                // No entry may exist for this id yet; a missing entry reads as null.
                                m_RidSignatureDict.TryGetValue((uint)rid, out var cachedSignature);
                                // The in-use check runs only when the signature would change the
                                // cached value.
                                if (cachedSignature != blockSignature && IsLibElementInUse(coreObjectCandidate))
                                {
                                    m_RidSignatureDict[(uint)rid] = blockSignature;
                                }
                            }
                            else
                            {
                                m_RidSignatureDict[(uint)rid] = null;
                            }
                        }

                        m_RidSignatureDict.TryGetValue((uint)rid, out blockSignature);
                    }
                }

                // A missing signature or one that differs from the value stored in the callee list
                // both count as inconsistent.
                if (!blockSignature.HasValue || calleeListEntry.Signature != blockSignature.Value)
                {
                    return false;
                }
            }

            return true;
        }

        private ulong? GetBlockSignature(IBlockInfo block)
        {
            var coreObject = block.IECPLObject.CoreObject;
            var memoryLayoutSignatureService = coreObject.GetService<IMemoryLayoutSignature>();
            // Fb, StructureType and Fb0Udt callees are compared by structure signature; every
            // other class is compared by caller signature.
            return block.BlockClass switch
            {
                BlockClass.Fb or BlockClass.StructureType or BlockClass.Fb0Udt
                    => memoryLayoutSignatureService.StructureSignature.SignatureValue,
                _ => memoryLayoutSignatureService.CallerSignature.SignatureValue,
            };
        }

        private bool IsInsideSafetyLibFolder(ICoreObject libElement)
        {
            var parentCoreSubtype = libElement.GetParent().GetCoreSubtype();
            // The element counts as being in the safety folder only when its direct parent has the
            // core subtype SafetyResourcesFolder.
            return parentCoreSubtype == "SafetyResourcesFolder";
        }

        private bool IsLibElementInUse(ICoreObject block)
        {
            // The element counts as in use when the prototype it is linked to through
            // IsDerivedFrom has at least one usage in the cross-reference map.
            var prototype = block.GetLinkedObject(CoreObject.IsDerivedFrom);
            return m_ImXRef.DetermineUsagesOfInstructionProxy(prototype).Any();
        }
    }
}
