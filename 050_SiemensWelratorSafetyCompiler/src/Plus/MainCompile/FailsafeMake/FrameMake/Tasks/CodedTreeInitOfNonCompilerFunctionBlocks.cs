/*
 * Requests instruction blocks on a coded tree for function blocks that this compiler does not
 * generate itself. These are the safety main caller of each plain tree, the Control1 schema, the
 * runtime control block when present, the CRC32 send and receive blocks called in the plain trees,
 * and the safety-mode-disable support block. RegisterOnCodedTree is the single entry point and
 * makes these requests in that fixed order. Every request goes through RequestIntructionBlockFor,
 * and only the safety main callers are flagged as needing compilation.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class CodedTreeInitOfNonCompilerFunctionBlocks : IRegisterOfNonCompilerBlocksOnCodedTree
    {
        private readonly IFProgram m_FProgram;
        private readonly IEnumerable<IPlainTree> m_FMakeTrees;
        private readonly IDisableSafetyModeSupportPartTask m_DisableSafetyModeSupportPartTask;

        public CodedTreeInitOfNonCompilerFunctionBlocks(IFProgram fProgram, IEnumerable<IPlainTree> fMakeTrees, IDisableSafetyModeSupportPartTask disableSafetyModeSupportPartTask)
        {
            m_FProgram = fProgram;
            m_FMakeTrees = fMakeTrees;
            m_DisableSafetyModeSupportPartTask = disableSafetyModeSupportPartTask;
        }

        public void RegisterOnCodedTree(ICodedTree codedTree)
        {
            AddFobInstructionBlock(codedTree);
            AddControl1(codedTree);
            AddControlRt(codedTree);
            AddComunicationDpDpBlocks(codedTree);
            // The condition is read from the F-program settings, not from the support-part task's
            // own SafetyModeCanBeDisabled.
            if (m_FProgram.FCpu.FProgramSettings.SafetyModeCanBeDisabled)
            {
                RegisterDisableSafetyModeSupportBlock(codedTree);
            }
        }

        private void AddFobInstructionBlock(ICodedTree codedTree)
        {
            foreach (IPlainTree plainTree in m_FMakeTrees)
            {
                // The caller is cast to IFCodeBlock below. A caller of another type makes that
                // cast throw InvalidCastException.
                var safetyMainCaller = plainTree.Runtimegroup.MainBlocks.SafetyMainCaller;
                var codeBlock = safetyMainCaller;
                // compileNeeded is true here, unlike every other registration in this class.
                RegisterCodeBlock(codedTree, (IFCodeBlock)codeBlock, true);
            }
        }

        private void RegisterDisableSafetyModeSupportBlock(ICodedTree codedTree)
        {
            // Registers nothing when no support block exists; unlike AckOPTask, this method never
            // calls LoadSupportBlock.
            if (m_DisableSafetyModeSupportPartTask.TryGetSupportBlock(out var fBlock))
            {
                RegisterCodeBlock(codedTree, (IFCodeBlock)fBlock);
                // When the support part needs a coded block, the coded counterpart reached through
                // the plain-block extension is registered as well, after the plain block.
                if (m_DisableSafetyModeSupportPartTask.NeedsCodedBlock)
                {
                    var blockExtension = fBlock.GetFBlockExtension<IFPlainBlock>();
                    RegisterCodeBlock(codedTree, blockExtension.CodedBlock.GetFBlock<IFCodeBlock>());
                }
            }
        }

        private void AddControl1(ICodedTree codedTree)
        {
            RegisterCodeBlock(codedTree, m_FProgram.ControlBlocks.Control1Schema);
        }

        private void AddControlRt(ICodedTree codedTree)
        {
            if (m_FProgram.FrameLogicBlocks.HasCtrlRuntime)
            {
                RegisterCodeBlock(codedTree, m_FProgram.FrameLogicBlocks.FCtrlRuntime);
            }
        }

        /// <summary>
        /// The plain trees' callables are flattened to their called function blocks, keeping only
        /// those named FSendCrc32 or FReceiveCrc32. The query does no de-duplication, so a block
        /// called from several callables is requested once per occurrence.
        /// </summary>
        private void AddComunicationDpDpBlocks(ICodedTree codedTree)
        {
            IEnumerable<IFFunctionBlock> blocks =
                m_FMakeTrees
                .SelectMany(t => t.Callables
                    .Select(x => x.CalledCodeBlock)
                    .OfType<IFFunctionBlock>())
                .Where(t => t.FBlockExtension.BlockName == BlockName.FSendCrc32 ||
                                   t.FBlockExtension.BlockName == BlockName.FReceiveCrc32);

            foreach (IFFunctionBlock block in blocks)
            {
                RegisterCodeBlock(codedTree, block);
            }
        }

        /// <summary>
        /// Every registration passes through here, so compileNeeded defaults to false everywhere
        /// except the main callers.
        /// </summary>
        private void RegisterCodeBlock(ICodedTree codedTree, IFCodeBlock codeBlock, bool compileNeeded = false)
        {
            codedTree.RequestIntructionBlockFor(codeBlock, compileNeeded);
        }
    }
}
