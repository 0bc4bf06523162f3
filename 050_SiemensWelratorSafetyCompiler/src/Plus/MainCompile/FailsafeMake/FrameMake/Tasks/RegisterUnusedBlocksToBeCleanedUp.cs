/*
 * Marks leftover code blocks for deletion in the coded tree. The candidates are plain-source
 * extension blocks whose block is a code block that the compiler flag service has not registered
 * as used. Blocks that are know-how protected and locked are skipped, as are blocks without a
 * coded block. For each remaining block, an instruction block is requested for its coded block and
 * flagged as needing code deletion.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class RegisterUnusedBlocksToBeCleanedUp : IRegisterOfNonCompilerBlocksOnCodedTree
    {
        private readonly ICompilerFlagService m_CompilerFlagService;
        private readonly IFProgram m_FProgram;

        public RegisterUnusedBlocksToBeCleanedUp(ICompilerFlagService compilerFlagService, IFProgram fProgram)
        {
            m_CompilerFlagService = compilerFlagService;
            m_FProgram = fProgram;
        }

        public void RegisterOnCodedTree(ICodedTree codedTree)
        {
            // All four conditions must hold. HasCodedBlock is checked last, and CodedBlock is read
            // only for blocks that pass it.
            var unusedCodeBlocks = 
                m_FProgram.GetAllFExtensionBlocks().OfType<IFPlainSourceBlock>()
                .Where(t => 
                        t.FBlock is IFCodeBlock
                        && !m_CompilerFlagService.IsRegistered(t.FBlock)
                        && !t.IsPlainCodeBlockUserKnowHowProtectedAndLocked
                        && t.HasCodedBlock);
            foreach (var unusedCodeBlock in unusedCodeBlocks)
            {
                var codedBlock = unusedCodeBlock.CodedBlock;
                var request = codedTree.RequestIntructionBlockFor(codedBlock.FBlock, false);
                // Only the deletion flag is set on the request, and no instructions are added.
                request.NeedsCodeDeletion = true;
            }
        }
    }
}
