/*
 * Creates an empty coded block through the block generation service for each source-origin plain
 * block that is a source block, source DB or source instance DB. Cleanup is decided by the base
 * IdbNeedsCleanup.
 */
using System;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal class CodedPlainSourceCreator : CodedBlockCreatorBase
    {
        private IBlockGenerationService BlockGenerationService { get; }

        public CodedPlainSourceCreator(
            IInterfaceCreator interfaceCreator, IOptimizationConfigurator optimizationConfigurator,
            IBlockGenerationService blockGenerationService, IFailsafeObjectFactory failsafeObjectFactory, IBlockNumbersUpdater blockNumbersUpdater)
            : base(interfaceCreator, optimizationConfigurator, failsafeObjectFactory, blockNumbersUpdater)
        {
            // A missing generation service is rejected at construction, so CreateCoded never runs
            // without one.
            if (blockGenerationService == null)
                throw new ArgumentNullException("blockGenerationService");
            BlockGenerationService = blockGenerationService;
        }

        protected override IFCodedBlock CreateCoded()
        {
            return BlockGenerationService.CreateEmptyCoded(PlainBlock);
        }

        protected override bool HandlesPlain()
        {
            // Both the origin and one of the three plain source types are required. A
            // library-origin block of these types returns false.
            return PlainBlock.Origin == BlockOrigin.Sourcecode &&
                (PlainBlock is IFPlainSourceBlock || PlainBlock is IFPlainSourceDb || PlainBlock is IFPlainSourceInstanceDb);
        }

        protected override bool NeedsCodeCleanUp => IdbNeedsCleanup(PlainBlock);
    }
}
