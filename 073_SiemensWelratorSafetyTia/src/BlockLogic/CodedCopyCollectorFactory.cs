/*
 * Picks the collector that gathers the coded blocks to copy along with a failsafe block. The
 * choice depends on the block's runtime type and, for function blocks, on whether they have
 * instance data blocks. The constructor rejects null dependencies and hands the same four
 * instances to every collector it creates, so all collectors share one copy context and one set of
 * link logic.
 */
namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;
    using System;
    using System.Linq;

    internal class CodedCopyCollectorFactory : ICodedCopyCollectorFactory
    {
        private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;
        private readonly ICodedCorrectionLinkLogic m_CodedCorrectionLinkLogic;
        private readonly ICopyContext m_CopyContext;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public CodedCopyCollectorFactory(IPlainCodedLinkLogic plainCodedLinkLogic,
                                         ICopyContext copyContext,
                                         IFailsafeObjectFactory failsafeObjectFactory,
                                         ICodedCorrectionLinkLogic codedCorrectionLinkLogic)
        {
            this.m_PlainCodedLinkLogic = plainCodedLinkLogic ?? throw new ArgumentNullException(nameof(plainCodedLinkLogic));
            this.m_CopyContext = copyContext ?? throw new ArgumentNullException(nameof(copyContext));
            this.m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            this.m_CodedCorrectionLinkLogic = codedCorrectionLinkLogic ?? throw new ArgumentNullException(nameof(codedCorrectionLinkLogic));
        }

        public ICodedCopyCollector CreateCopyCollector(IFBlock fBlock)
        {
            // Instance data blocks are tested first, so an instance data block always gets the
            // instance collector, whatever else it implements.
            if (IsIdb(fBlock))
            {
                return new InstanceDataBlockCodedCopyCollector(
                    fBlock as IFInstanceDataBlock, this.m_PlainCodedLinkLogic,
                    this.m_CopyContext, this.m_FailsafeObjectFactory, m_CodedCorrectionLinkLogic);
            }

            // A function block with at least one instance data block gets the function block
            // collector; one with none falls through to the default collector.
            if (IsFunctionBlockWithSingleInstance(fBlock))
            {
                return new FunctionBlockCodedCopyCollector(
                    fBlock as IFFunctionBlock, this.m_PlainCodedLinkLogic,
                    this.m_CopyContext, this.m_FailsafeObjectFactory, m_CodedCorrectionLinkLogic);
            }

            // A null block also ends up here, because both type tests return false for null.
            return new DefaultBlockCodedCopyCollector(
                fBlock, this.m_PlainCodedLinkLogic, this.m_CopyContext, this.m_FailsafeObjectFactory, m_CodedCorrectionLinkLogic);
        }

        private static bool IsIdb(IFBlock sourcePlainBlock)
        {
            return sourcePlainBlock is IFInstanceDataBlock;
        }

        private static bool IsFunctionBlockWithSingleInstance(IFBlock fBlock)
        {
            // Any() only checks whether a first element exists; it does not enumerate all instance
            // data blocks.
            return fBlock is IFFunctionBlock fFunctionBlock && fFunctionBlock.InstanceDataBlocks.Any();
        }
    }
}
