/*
 * Describes the F_CTRL_RT runtime control frame block to the shared frame-block task logic. It
 * names the library system block for the program's CPU and keeps the program-wide function block
 * in the FCtrlRuntime slot. Each runtime group's instance is kept in its CtrlRtInstance slot.
 * BlocksMustBeAvailable is fixed to true, so these blocks count as required regardless of CPU
 * settings.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Common.BlockGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class RtMeasureTask : FrameBlockTaskBase
    {
        public RtMeasureTask(
            IFProgram fProgram,
            IBlockService blockService,
            IEnumerable<IPlainTree> fMakeTrees,
            IFailsafeLibraryService failsafeLibraryService,
            IBlockGenerationService blockGenerationService)
            : base(fProgram, blockService, fMakeTrees, failsafeLibraryService, blockGenerationService)
        {
        }

        protected override SystemBlockInformation GetSystemBlockInformation(int blockNumber)
        {
            // Builds the F_CTRL_RT system block description for the program's CPU using the block
            // number supplied by the caller.
            return SystemBlockInformation.CreateCtrlRtSystemBlockInformation(FProgram.FCpu, blockNumber);
        }

        protected override string BlockName
        {
            get { return "F_CTRL_RT"; }
        }

        protected override bool HasFunctionBlock
        {
            // True once the program holds the F_CTRL_RT function block, which is then readable
            // through FunctionBlock.
            get { return FProgram.FrameLogicBlocks.HasCtrlRuntime; }
        }

        protected override IFFunctionBlock FunctionBlock
        {
            get { return FProgram.FrameLogicBlocks.FCtrlRuntime; }
            // The setter writes into the program's frame logic blocks, so every runtime group sees
            // the same function block.
            set { FProgram.FrameLogicBlocks.FCtrlRuntime = value; }
        }

        protected override bool TryGetInstanceDataBlock(IFRuntimegroup fRuntimegroup, out IFInstanceDataBlock instanceDataBlock)
        {
            // The output is reset first, so a group without an F_CTRL_RT instance yields false and
            // null.
            instanceDataBlock = null;
            if (fRuntimegroup.FrameLogicBlocks.HasCtrlRtInstance)
            {
                instanceDataBlock = fRuntimegroup.FrameLogicBlocks.CtrlRtInstance;
            }

            return instanceDataBlock != null;
        }

        protected override void SetInstanceDataBlock(IFRuntimegroup fRuntimegroup, IFInstanceDataBlock instanceDataBlock)
        {
            // Overwrites any instance already stored on the group.
            fRuntimegroup.FrameLogicBlocks.CtrlRtInstance = instanceDataBlock;
        }

        protected override IEnumerable<IFInstanceDataBlock> InstanceDataBlocks
        {
            // Skips entries without an F_CTRL_RT instance.
            get { return FrameBlocks.Where(t => t.HasCtrlRtInstance).Select(t => t.CtrlRtInstance); }
        }

        protected override bool BlocksMustBeAvailable
        {
            // Unlike F_CTRL_SM, no F-program settings are consulted here.
            get { return true; }
        }
    }
}
