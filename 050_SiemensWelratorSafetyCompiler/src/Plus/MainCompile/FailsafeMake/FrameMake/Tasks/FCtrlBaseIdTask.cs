/*
 * Binds FrameBlockTaskBase to the F_CTRL_BASEID block, which is kept in the program's frame logic
 * blocks as FCtrlBaseId with one instance per runtime group in CtrlBaseIdInstance. Unlike the
 * F_CTRL_2 and F_CTRL_D tasks, it stores a newly created instance on its runtime group at once. It
 * also makes the blocks' required presence depend on the CPU supporting base IDs. InstanceData
 * aliases IFInstanceDataBlock.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using InstanceData = Siemens.Welrator.Safety.Interface.FOM.IFInstanceDataBlock;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.FrameLogicBlocks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class FCtrlBaseIdTask : FrameBlockTaskBase
    {
        public FCtrlBaseIdTask(
            IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees,
            IFailsafeLibraryService failsafeLibraryService, IBlockGenerationService blockGenerationService)
            : base(fProgram, blockService, fMakeTrees, failsafeLibraryService, blockGenerationService)
        {
        }

        protected override SystemBlockInformation GetSystemBlockInformation(int blockNumber)
        { 
            return SystemBlockInformation.CreateCtrlBaseIdSystemBlockInformation(FProgram.FCpu, blockNumber);
        }

        protected override string BlockName { get { return "F_CTRL_BASEID"; } }
        protected override bool HasFunctionBlock { get { return FProgram.FrameLogicBlocks.HasCtrlBaseId; } }
        protected override IFFunctionBlock FunctionBlock
        {
            get { return FProgram.FrameLogicBlocks.FCtrlBaseId; }
            set { FProgram.FrameLogicBlocks.FCtrlBaseId = value; }
        }
        protected override InstanceData CreateInstanceDataBlock(IFRuntimegroup runtimegroup)
        {
            // Lets the base create the block, then stores it on the runtime group before
            // returning, so the group already holds the new instance when the caller receives it.
            InstanceData result = base.CreateInstanceDataBlock(runtimegroup);
            SetInstanceDataBlock(runtimegroup, result);
            return result;
        }

        protected override bool TryGetInstanceDataBlock(IFRuntimegroup fRuntimegroup, out InstanceData instanceDataBlock)
        {
            // Returns true only when the group flags an instance and that instance is non-null;
            // otherwise the out value is null.
            instanceDataBlock = null;
            if (fRuntimegroup.FrameLogicBlocks.HasCtrlBaseIdInstance)
                instanceDataBlock = fRuntimegroup.FrameLogicBlocks.CtrlBaseIdInstance;
            return (instanceDataBlock != null);
        }
        protected override void SetInstanceDataBlock(IFRuntimegroup fRuntimegroup, InstanceData instanceDataBlock)
        {
            // Only the instance is stored; no block number is copied, unlike the F_CTRL_2 task.
            fRuntimegroup.FrameLogicBlocks.CtrlBaseIdInstance = instanceDataBlock;
        }
        protected override IEnumerable<InstanceData> InstanceDataBlocks
        {
            // Reads FrameBlocks rather than ControlBlocks and yields the instance of each frame
            // logic entry that has one.
            get { return FrameBlocks.Where(t => t.HasCtrlBaseIdInstance).Select(t => t.CtrlBaseIdInstance); }
        }
        /// <summary>
        /// Returns false whenever the CPU does not support base IDs.
        /// </summary>
        protected override bool BlocksMustBeAvailable { get { return FProgram.FCpu.IsBaseIdSupported; } }
    }
}
