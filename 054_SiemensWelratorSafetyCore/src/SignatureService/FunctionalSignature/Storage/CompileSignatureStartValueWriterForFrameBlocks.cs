/*
 * Variant of the compile signature start value writer that selects a different set of blocks: only
 * organisation blocks and two named system cover code blocks. For these it stores the block type
 * signature instead of the block signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal class CompileSignatureStartValueWriterForFrameBlocks : CompileSignatureStartValueWriter
    {
        public CompileSignatureStartValueWriterForFrameBlocks(IFunctionalSignatureCompilerStorage fsStorage) : base(fsStorage)
        {
        }

        protected override void StoreBlockFSignatureForCompileSignature(IBlockFunctionalElement blockFe)
        {
            // Only code block functional elements are considered. The as-cast then still requires
            // the block itself to be a code block.
            if (blockFe is ICodeBlockFunctionalElement)
            {
                IFCodeBlock codeBlock = blockFe.FBlock as IFCodeBlock;

                if (codeBlock != null && NeedsSignature(codeBlock))
                {
                    StoreSignature(blockFe.GetFElementFSignature(FSignatureType.BlockTypeSignature).SignatureValue, codeBlock);
                }
            }
        }
        
        protected override bool NeedsSignature(IFCodeBlock fBlock)
        {
            return IsCoverCodeBlock(fBlock) || IsFob(fBlock);
        }

        private bool IsCoverCodeBlock(IFBlock fBlock)
        {
            // A block counts as cover code only if it has system origin, carries one of the two
            // block names checked below, and is a code block.
            if (fBlock.FBlockExtension.Origin == BlockOrigin.System)
            {
                if (fBlock.FBlockExtension.BlockName == BlockName.WELRATOR_SAFETY_MONITOR || fBlock.FBlockExtension.BlockName == BlockName.F_FRAME_COMM)
                {
                    return fBlock is IFCodeBlock;
                }
            }

            return false;
        }
    }
}
