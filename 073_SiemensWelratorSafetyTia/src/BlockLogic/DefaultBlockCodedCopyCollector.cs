/*
 * Gathers the extra blocks that must be copied with a failsafe block: the coded block linked to
 * it, followed by the correction blocks linked to that coded block. Blocks that are already part
 * of the copy source are skipped. Subclasses call the protected helper for related blocks and
 * combine the results.
 */
namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class DefaultBlockCodedCopyCollector : ICodedCopyCollector
    {
        private readonly IFBlock m_FBlock;
        private readonly ICopyContext m_CopyContext;
        protected readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;
        protected readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly ICodedCorrectionLinkLogic m_CodedCorrectionLinkLogic;

        public DefaultBlockCodedCopyCollector(
            IFBlock fBlock,
            IPlainCodedLinkLogic plainCodedLinkLogic,
            ICopyContext copyContext,
            IFailsafeObjectFactory failsafeObjectFactory,
            ICodedCorrectionLinkLogic codedCorrectionLinkLogic)
        {
            m_FBlock = fBlock;
            m_PlainCodedLinkLogic = plainCodedLinkLogic;
            m_CopyContext = copyContext;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_CodedCorrectionLinkLogic = codedCorrectionLinkLogic;
        }

        public virtual IList<IFBlock> CollectBlocksToCopy()
        {
            return GetCodedBlockAndItsCorrectionBlocksWhichIsRequiredToCopy(m_FBlock);
        }

        /// <summary>
        /// Every condition must hold, in order: the block is a copy source, it has an always-copy
        /// link, the link resolves, and the coded block is not itself a source. For example, if the
        /// user selected both the plain block and its coded block, the list stays empty. A new list
        /// is returned on every call.
        /// </summary>
        protected List<IFBlock> GetCodedBlockAndItsCorrectionBlocksWhichIsRequiredToCopy(IFBlock fBlock)
        {
            var codedCopyCollectors = new List<IFBlock>();
            if (m_CopyContext.IsSourceObject(fBlock.ExtractEncapsulatedCoreObject())
                && m_PlainCodedLinkLogic.HasAlwaysCopyLinkToCodedBlock(fBlock)
                && m_PlainCodedLinkLogic.TryGetLinkedCodedBlock(fBlock, out var fCodedBlock)
                && !m_CopyContext.IsSourceObject(fCodedBlock.ExtractEncapsulatedCoreObject()))
            {
                codedCopyCollectors.Add(fCodedBlock);
                // Correction blocks are appended after the coded block, so the coded block always
                // comes first in the result.
                foreach (var gctx in GetGCTXDBsWhichAreRequiredToCopy(fCodedBlock))
                {
                    codedCopyCollectors.Add(gctx);
                }
            }

            return codedCopyCollectors;
        }

        /// <summary>
        /// Runs lazily and yields nothing for blocks that are not code blocks or have no linked
        /// correction elements; correction elements that are copy sources themselves are filtered
        /// out.
        /// </summary>
        private IEnumerable<IFBlock> GetGCTXDBsWhichAreRequiredToCopy(IFBlock fBlock)
        {
            if (fBlock is IFCodeBlock fCodeBlock && m_CodedCorrectionLinkLogic.TryGetLinkedCorrectionElements(fCodeBlock, out var linkedGctxs))
            {
                foreach (var gctx in linkedGctxs.Where(t => !m_CopyContext.IsSourceObject(t.ExtractEncapsulatedCoreObject())))
                {
                    yield return gctx;
                }
            }
        }
    }
}
