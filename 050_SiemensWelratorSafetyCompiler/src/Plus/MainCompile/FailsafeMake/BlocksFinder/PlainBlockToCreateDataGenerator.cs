/*
 * Builds the data about blocks to create for a program from those plain extension blocks whose
 * plain-block type is library-connected, passing them through the injected extractor.
 */
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder
{
    public class PlainBlockToCreateDataGenerator : IPlainBlockToCreateDataGenerator
    {
        protected IPlainBlockExtractor PlainBlockExtractor { get; private set; }

        public PlainBlockToCreateDataGenerator(IPlainBlockExtractor plainBlockExtractor)
        {
            // A null extractor is rejected here, so later calls can use it without a check.
            PlainBlockExtractor = plainBlockExtractor ?? throw new System.ArgumentNullException(nameof(plainBlockExtractor));
        }

        public virtual BlocksToCreateData GetBlocksToCreateData(IFProgram program)
        {
            // A null program throws instead of failing inside the query.
            if (program is null)
                throw new System.ArgumentNullException(nameof(program));

            // Filtering happens before extraction, so only library-connected plains are passed to
            // the extractor.
            return new BlocksToCreateData(
                PlainBlockExtractor.GetFPlainBlocks(
                    program.GetAllFExtensionBlocks()
                           .OfType<IFPlainBlock>()
                           .Where(t => t.IsPlainBlockTypeLibraryConnected)));
        }
    }
}
