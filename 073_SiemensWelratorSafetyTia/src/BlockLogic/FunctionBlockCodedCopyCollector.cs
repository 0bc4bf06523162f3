/*
 * Extends the default collection for a function block with the coded blocks reached through each
 * of its instance data blocks. The function block's own results come first, followed by those of
 * each instance data block in enumeration order. Results from different paths are not merged, so a
 * block reached through two of them appears twice.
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

    internal class FunctionBlockCodedCopyCollector : DefaultBlockCodedCopyCollector
    {
        private readonly IFFunctionBlock m_FFunctionBlock;

        public FunctionBlockCodedCopyCollector(IFFunctionBlock fFunctionBlock,
                                               IPlainCodedLinkLogic plainCodedLinkLogic,
                                               ICopyContext copyContext,
                                               IFailsafeObjectFactory failsafeObjectFactory,
                                               ICodedCorrectionLinkLogic codedCorrectionLinkLogic)
            : base(fFunctionBlock, plainCodedLinkLogic, copyContext, failsafeObjectFactory, codedCorrectionLinkLogic)
        {
            this.m_FFunctionBlock = fFunctionBlock;
        }

        public override IList<IFBlock> CollectBlocksToCopy()
        {
            // ToList gives a list that the instance data block results can be appended to.
            var allCollectedBlocks = base.CollectBlocksToCopy().ToList();

            if (this.TryGetAssociatedFInstanceDataBlocks(out var fFunctionBlocks))
            {
                foreach (var fInstanceDataBlock in fFunctionBlocks)
                {
                    // Each instance data block goes through the same four conditions, so it
                    // contributes only when it is itself a copy source.
                    allCollectedBlocks.AddRange(GetCodedBlockAndItsCorrectionBlocksWhichIsRequiredToCopy(fInstanceDataBlock));
                }
            }

            return allCollectedBlocks;
        }

        /// <summary>
        /// Materialises InstanceDataBlocks once and returns false when the list is empty, in which
        /// case only the base result is returned.
        /// </summary>
        private bool TryGetAssociatedFInstanceDataBlocks(out IList<IFInstanceDataBlock> fInstanceDataBlocks)
        {
            fInstanceDataBlocks = this.m_FFunctionBlock.InstanceDataBlocks.ToList();
            return fInstanceDataBlocks.Any();
        }
    }
}
