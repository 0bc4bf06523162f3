/*
 * Builds, on first request, the list of call elements for the time-consuming blocks of the runtime
 * group. Candidates are all instances in the plain tree, plus one frame instance when safety mode
 * can be disabled. For each candidate, its function block's library display name is parsed into a
 * Block and kept only if that Block is in TimeConsuming.Blocks. Each kept instance becomes a
 * container for the same FEtLI common coded call, tagged with the instance through
 * CurrentTimeConsumingBlock. ForeachSupply later filters these containers by block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.ProgramStructure.BlockCreation.Tasks.ApplicationBlock;
using Block = Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class TimeConsumingSupply : ITimeConsumingSupply
    {
        private readonly IPlainTree m_PlainTree;
        private readonly ICodedTree m_CodedTree;

        /// <summary>
        /// Null until TimeConsumingCalls is first read, and holds the computed list afterwards.
        /// </summary>
        private IEnumerable<WiringStateElementContainer> m_TimeConsumingCalls;

        public TimeConsumingSupply(IPlainTree plainTree, ICodedTree codedTree)
        {
            m_PlainTree = plainTree ?? throw new ArgumentNullException(nameof(plainTree));
            m_CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
        }

        /// <summary>
        /// Computed once on first access; later reads return the same list without rescanning the
        /// tree.
        /// </summary>
        public IEnumerable<WiringStateElementContainer> TimeConsumingCalls => m_TimeConsumingCalls ?? (m_TimeConsumingCalls = RetrieveTimeConsumings());

        /// <summary>
        /// Every element wraps the callable of the FEtLI instance, so elements differ only in
        /// CurrentTimeConsumingBlock.
        /// </summary>
        public WiringStateElementContainer CreateCallElement(IHasInstance instance)
        {
            var callCommonCoded = m_CodedTree.GetCallableFor(m_PlainTree.Runtimegroup.FrameLogicBlocks.FEtLIInstance);
            var callElement = WiringStateElementContainerFactory.Create(Block.FEtLICommonCoded, callCommonCoded);
            callElement.CurrentTimeConsumingBlock = instance;
            return callElement;
        }

        private IEnumerable<WiringStateElementContainer> RetrieveTimeConsumings()
        {
            List<WiringStateElementContainer> timeBlocks = new List<WiringStateElementContainer>();
            foreach (IHasInstance hasInstance in GetInstances())
            {
                IFLibraryBlock fBlockExt = GetFb(hasInstance).FBlockExtension as IFLibraryBlock;
                // Instances whose block extension is not a library block are skipped. The display
                // name must match a Block member name exactly, because this overload of
                // Enum.TryParse is case-sensitive. For example, a display name equal to "TStart"
                // yields Block.TStart and is kept only if the TimeConsuming set contains it.
                if (fBlockExt != null && Enum.TryParse(fBlockExt.LibraryPartDisplayName, out Block block) && TimeConsuming.Blocks.Contains(block))
                {
                    var callElement = CreateCallElement(hasInstance);
                    timeBlocks.Add(callElement);
                }
            }
            return timeBlocks;
        }

        private IEnumerable<IHasInstance> GetInstances()
        {
            var instances = new List<IHasInstance>();
            instances.AddRange(m_PlainTree.GetAllInstances());


            // At most one extra instance is added. The system ack-op instance takes precedence,
            // and the ctrl state-machine instance is used only when no system ack-op instance
            // exists.
            if (m_PlainTree.Runtimegroup.FCpu.FProgramSettings.SafetyModeCanBeDisabled)
            {
                if (m_PlainTree.Runtimegroup.FrameLogicBlocks.HasSystemAckOpInstance)
                {
                    instances.Add(new HasInstance(m_PlainTree.Runtimegroup.FrameLogicBlocks.SystemAckOpInstance));
                }
                else if (m_PlainTree.Runtimegroup.FrameLogicBlocks.HasCtrlSmInstance)
                {
                    instances.Add(new HasInstance(m_PlainTree.Runtimegroup.FrameLogicBlocks.CtrlSmInstance));
                }
            }
            return instances;
        }

        /// <summary>
        /// For a multi-instance, the containing multi-instance block is returned; otherwise the
        /// instance's data block is treated as an instance DB and its function block is returned.
        /// Either cast throws InvalidCastException if the object has another type.
        /// </summary>
        private static IFFunctionBlock GetFb(IHasInstance hasInstance)
        {
            if (hasInstance.HasMultiInstance)
            {
                return (IFFunctionBlock)hasInstance.MultiInstance.MultiInstanceBlock;
            }
            return ((IFInstanceDataBlock)hasInstance.DataBlock).FunctionBlock;
        }
    }
}
