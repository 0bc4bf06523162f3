/*
 * Describes the F_ET_LI frame block to the shared frame-block task logic. It names the library
 * system block built for the program's CPU, keeps the program-wide function block in the
 * FEtLISchema slot, and stores each runtime group's instance in its FEtLIInstance slot.
 * CreateInstanceDataBlock and BlocksMustBeAvailable are not overridden here.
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
    internal class FEtLITask : FrameBlockTaskBase
    {
        public FEtLITask(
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
            // Builds the F_ET_LI system block description for the program's CPU using the block
            // number supplied by the caller.
            return SystemBlockInformation.CreateFEtLiSystemBlockInformation(FProgram.FCpu, blockNumber);
        }

        protected override string BlockName
        {
            get { return "F_ET_LI"; }
        }

        protected override bool HasFunctionBlock
        {
            // True once the program holds the F_ET_LI schema function block, which is then
            // readable through FunctionBlock.
            get { return FProgram.FrameLogicBlocks.HasFEtLISchema; }
        }

        protected override IFFunctionBlock FunctionBlock
        {
            get { return FProgram.FrameLogicBlocks.FEtLISchema; }
            // The setter writes into the program's frame logic blocks, so every runtime group sees
            // the same function block.
            set { FProgram.FrameLogicBlocks.FEtLISchema = value; }
        }

        protected override bool TryGetInstanceDataBlock(IFRuntimegroup fRuntimegroup, out IFInstanceDataBlock instanceDataBlock)
        {
            // The output is reset first, so a group without an F_ET_LI instance yields false and
            // null.
            instanceDataBlock = null;
            if (fRuntimegroup.FrameLogicBlocks.HasFEtLIInstance)
            {
                instanceDataBlock = fRuntimegroup.FrameLogicBlocks.FEtLIInstance;
            }

            return instanceDataBlock != null;
        }

        protected override void SetInstanceDataBlock(IFRuntimegroup fRuntimegroup, IFInstanceDataBlock instanceDataBlock)
        {
            // Overwrites any instance already stored on the group.
            fRuntimegroup.FrameLogicBlocks.FEtLIInstance = instanceDataBlock;
        }

        protected override IEnumerable<IFInstanceDataBlock> InstanceDataBlocks
        {
            // Skips entries without an F_ET_LI instance.
            get { return FrameBlocks.Where(t => t.HasFEtLIInstance).Select(t => t.FEtLIInstance); }
        }
    }
}
