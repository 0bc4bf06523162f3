/*
 * Registers every control, frame logic and main block as used in the F-program through the
 * compiler flag service. Program-level blocks are registered first, then the blocks of each
 * runtime group in turn. Blocks registered here are the ones a later check can find through
 * IsRegistered.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class FrameBlockFlagTask : ProgramTaskBase, IFlagTask
    {
        private readonly ICompilerFlagService m_CompilerFlagService;

        public FrameBlockFlagTask(IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees, ICompilerFlagService compilerFlagService)
            : base(fProgram, blockService, fMakeTrees)
        {
            m_CompilerFlagService = compilerFlagService;
        }

        public void Execute()
        {
            // Program-level control and frame logic blocks are flagged before any runtime group's
            // blocks.
            FlagFProgramBlocks();
            FlagFRuntimeGroupBlocks();
        }

        public override string Name
        {
            get { return "Frame Block Execute - task"; }
        }

        private void FlagFProgramBlocks()
        {
            // ToList copies each block collection into a list so List.ForEach can register every
            // element.
            FProgram.ControlBlocks.ToList().ForEach(SetUsedInFProgram);
            FProgram.FrameLogicBlocks.ToList().ForEach(SetUsedInFProgram);
        }

        private void FlagFRuntimeGroupBlocks()
        {
            foreach (var fRuntimegroup in FProgram.Runtimegroups)
            {
                // Per runtime group, main blocks are flagged first, then control blocks, then
                // frame logic blocks.
                fRuntimegroup.MainBlocks.ToList().ForEach(SetUsedInFProgram);
                fRuntimegroup.ControlBlocks.ToList().ForEach(SetUsedInFProgram);
                fRuntimegroup.FrameLogicBlocks.ToList().ForEach(SetUsedInFProgram);
            }
        }

        private void SetUsedInFProgram(IFBlock fBlock)
        {
            // Every flagging path in this class ends here.
            m_CompilerFlagService.RegisterSetUsedInFProgram(fBlock);
        }
    }
}
