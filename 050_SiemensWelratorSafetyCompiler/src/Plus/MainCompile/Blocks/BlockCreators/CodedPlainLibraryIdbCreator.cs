/*
 * Creates coded blocks for source-origin instance DBs whose function block comes from a library.
 * It generates an empty coded block through the block generation service and leaves the cleanup
 * decision to the base IdbNeedsCleanup.
 */
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal class CodedPlainLibraryIdbCreator : CodedBlockCreatorBase
    {
        private IBlockGenerationService BlockGenerationService { get; }

        public CodedPlainLibraryIdbCreator(
            IInterfaceCreator interfaceCreator, IOptimizationConfigurator optimizationConfigurator,
            IBlockGenerationService blockGenerationService, IFailsafeObjectFactory failsafeObjectFactory, IBlockNumbersUpdater blockNumbersUpdater)
            : base(interfaceCreator, optimizationConfigurator, failsafeObjectFactory, blockNumbersUpdater)
        {
            BlockGenerationService = blockGenerationService;
        }

        protected override bool HandlesPlain()
        {
            // Only DBs of source origin qualify here, and the origin of the block they instantiate
            // is then checked.
            if (PlainBlock.FBlock.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.DB &&
                PlainBlock.Origin == BlockOrigin.Sourcecode)
            {
                // db is null when the F-block is not an instance data block. An instance DB
                // without a function block is also rejected.
                var db = PlainBlock.FBlock as IFInstanceDataBlock;
                if (db != null && db.HasFunctionBlock)
                {
                    return db.FunctionBlock.FBlockExtension.Origin == BlockOrigin.Library;
                }
            }
            return false;
        }
        
        protected override IFCodedBlock CreateCoded()
        {
            return BlockGenerationService.CreateEmptyCoded(PlainBlock);
        }

        protected override bool NeedsCodeCleanUp => IdbNeedsCleanup(PlainBlock);
    }
}
