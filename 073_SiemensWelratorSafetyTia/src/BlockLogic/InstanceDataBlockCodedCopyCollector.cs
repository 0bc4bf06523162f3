/*
 * Extends the default collection for an instance data block with the coded blocks of the block it
 * is based on. That block is found through the data block's SourceObject and wrapped by the
 * failsafe object factory, and its results are placed before the instance's own.
 */
namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;

    internal class InstanceDataBlockCodedCopyCollector : DefaultBlockCodedCopyCollector
    {
        private readonly IFInstanceDataBlock m_FInstanceDataBlock;

        public InstanceDataBlockCodedCopyCollector(
            IFInstanceDataBlock fInstanceDataBlock,
            IPlainCodedLinkLogic plainCodedLinkLogic,
            ICopyContext copyContext,
            IFailsafeObjectFactory failsafeObjectFactory,
            ICodedCorrectionLinkLogic codedCorrectionLinkLogic)
            : base(fInstanceDataBlock, plainCodedLinkLogic, copyContext, failsafeObjectFactory, codedCorrectionLinkLogic)
        {
            this.m_FInstanceDataBlock = fInstanceDataBlock;
        }

        public override IList<IFBlock> CollectBlocksToCopy()
        {
            var allCollectedBlocks = base.CollectBlocksToCopy().ToList();

            if (TryGetAssociatedFunctionBlock(out IFBlock fFunctionBlock))
            {
                // InsertRange at index 0 puts the function block's results first; for example,
                // base [codedIdb] plus [codedFb, gctx] gives [codedFb, gctx, codedIdb].
                allCollectedBlocks.InsertRange(0, GetCodedBlockAndItsCorrectionBlocksWhichIsRequiredToCopy(fFunctionBlock));
            }

            return allCollectedBlocks;
        }

        private bool TryGetAssociatedFunctionBlock(out IFBlock fFunctionBlock)
        {
            // The out value stays null when there is no SourceObject, because the condition below
            // then short-circuits before TryCreate.
            fFunctionBlock = null;
            var assignedUdtCoreObj = this.m_FInstanceDataBlock.ExtractEncapsulatedBlock<IDataBlock>().SourceObject?.CoreObject;
            return assignedUdtCoreObj != null && this.m_FailsafeObjectFactory.TryCreate(assignedUdtCoreObj, out fFunctionBlock);
        }
    }
}
