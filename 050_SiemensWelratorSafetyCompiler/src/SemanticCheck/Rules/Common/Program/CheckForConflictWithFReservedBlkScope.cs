/*
 * Reports an error for every block whose number falls inside the F-program reserved ranges set on
 * the current CPU. Check first walks the failsafe program's F-blocks and passes only main-role
 * blocks of plain or system origin to CheckFBlockInReservedArea. It then takes the non-F blocks of
 * the constructor-supplied CPU whose type is in m_BlockTypes and passes them to
 * CheckStandardBlockInReservedArea. Both paths compare FB numbers with the FunctionBlocks range,
 * FC numbers with Functions and DB numbers with DataBlocks, and append each hit to m_Result, which
 * Check replaces at the start of every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    /// <summary>
    /// Code block (FC, FB) must not be in reserved area for explicit F-blocks (according to the F-program block ranges)
    /// also standard blocks are not allowed in F-reserved block number range
    /// </summary>
    internal class CheckForConflictWithFReservedBlkScope : ISemanticRule
    {
        /// <summary>
        /// CPU whose blocks are scanned in the standard-block pass; the reserved ranges themselves
        /// are always read from context.CurrentCpu, not from this field.
        /// </summary>
        private readonly IFCpu m_FCpu;

        public CheckForConflictWithFReservedBlkScope(IFCpu fCpu)
        {
            m_FCpu = fCpu;
        }

        /// <summary>
        /// Collects the entries of the running Check call; the private helpers add to it, so they
        /// only give meaningful results after Check has reset it.
        /// </summary>
        private List<IFeedbackEntry> m_Result;

        /// <summary>
        /// Standard blocks whose type is not in this set are dropped before any range test is made.
        /// </summary>
        private readonly HashSet<BlockClass> m_BlockTypes = new HashSet<BlockClass>
        {
            BlockClass.FB,
            BlockClass.SFB,
            BlockClass.FC,
            BlockClass.SFC,
            BlockClass.DB
        };

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Thrown before any work because every later step reads the failsafe program and the
            // F-program block ranges from CurrentCpu.
            if (context.CurrentCpu == null)
            {
                throw new ArgumentException("context.CurrentCpu must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();

            var fBlocks = context.CurrentCpu.FailsafeProgram.GetAllFBlocks();
            foreach (var fBlock in fBlocks)
            {
                // Only main-role F-blocks of plain or system origin are range-checked; F-blocks
                // with any other role or origin are never reported by this rule.
                if (fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Main)
                {
                    if (fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Plain ||
                        fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.System) 
                    {
                        CheckFBlockInReservedArea(fBlock, context);
                    }
                }
            }

            // Materialised once so the filter below runs over a fixed list of the CPU's blocks.
            var allBlocks = m_FCpu.GetAllBlocks().ToList();

            // Blocks implementing IFBlock are excluded because the F-block pass above already
            // covers the relevant ones.
            CheckStandardBlocksInReservedArea(allBlocks.Where(t => !(t is IFBlock) && IsValidBlockType(t)), context);

            return m_Result;
        }

        private bool IsValidBlockType(IOfflineBlockBase block)
        {
            return m_BlockTypes.Contains(block.BlockType);
        }

        private void CheckStandardBlocksInReservedArea(IEnumerable<IOfflineBlockBase> blocks, ISemanticContext context)
        {
            foreach (var block in blocks)
            {
                CheckStandardBlockInReservedArea(block, context);
            }
        }

        private void CheckStandardBlockInReservedArea(IOfflineBlockBase block, ISemanticContext context)
        {
            var blkNumber = block.BlockNumber;
            var blkType = block.BlockType;

            // Each type is tested only against its own range: with a FunctionBlocks range
            // containing 100, an FB numbered 100 is reported, while an FC numbered 100 is reported
            // only if Functions also contains 100.
            if ((blkType == BlockClass.FB && context.CurrentCpu.FProgramSettings.BlockRanges.FunctionBlocks.Contains(blkNumber)) ||
                (blkType == BlockClass.FC && context.CurrentCpu.FProgramSettings.BlockRanges.Functions.Contains(blkNumber)) ||
                (blkType == BlockClass.DB && context.CurrentCpu.FProgramSettings.BlockRanges.DataBlocks.Contains(blkNumber)))
            {
                // The error names the block by its Name, and the editor definition lets the
                // feedback point at that block.
                var fe = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error,
                    FeedbackMessage.FSection_Check_ExplicitFBlockInReservedBlkArea, block,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(block), block.Name);
                m_Result.Add(fe);
            }
        }

        /// <summary>
        /// Function to check, that F-Blocks do not use forbidden numbers
        /// </summary>
        private void CheckFBlockInReservedArea(IFBlock fBlock, ISemanticContext context)
        {
            // Repeats the origin and role filter applied in Check, so the method gives the same
            // result even without that outer filter.
            if ((fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Plain ||
            fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.System)
                && fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Main)
            {
                if ((fBlock.BlockType == BlockClass.FB &&
                     context.CurrentCpu.FProgramSettings.BlockRanges.FunctionBlocks.Contains(fBlock.BlockNumber)) ||
                    (fBlock.BlockType == BlockClass.FC &&
                     context.CurrentCpu.FProgramSettings.BlockRanges.Functions.Contains(fBlock.BlockNumber)) ||
                    (fBlock.BlockType == BlockClass.DB &&
                     context.CurrentCpu.FProgramSettings.BlockRanges.DataBlocks.Contains(fBlock.BlockNumber)))
                {
                    // A DB that is a runtime group's system acknowledgement instance is exempted,
                    // when safety mode can be disabled, even though its number lies in the
                    // DataBlocks range.
                    if (fBlock.BlockType == BlockClass.DB && FBlockIsSystemPlainBlock(fBlock, context))
                    {
                        return; //temp. DB for safety mode
                    }

                    // F-blocks are named by BlockName here, whereas standard blocks use Name.
                    var fe = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error,
                            FeedbackMessage.FSection_Check_ExplicitFBlockInReservedBlkArea, fBlock,
                            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fBlock), fBlock.BlockName);
                    m_Result.Add(fe);
                }
            }
        }

        /// <summary>
        /// True only when safety mode can be disabled, the block is a DB, and some runtime group
        /// has a system acknowledgement instance whose name equals this block's Name; groups
        /// without such an instance are skipped before any name is read.
        /// </summary>
        private bool FBlockIsSystemPlainBlock(IFBlock fBlock, ISemanticContext context)
        {
            return context.CurrentCpu.FProgramSettings.SafetyModeCanBeDisabled && fBlock.BlockType == BlockClass.DB &&
                   context.CurrentCpu.FailsafeProgram.Runtimegroups.Any(t =>
                       t.FrameLogicBlocks.HasSystemAckOpInstance && fBlock.Name.Equals(t.FrameLogicBlocks.SystemAckOpInstance.Name));
        }
    }
}
