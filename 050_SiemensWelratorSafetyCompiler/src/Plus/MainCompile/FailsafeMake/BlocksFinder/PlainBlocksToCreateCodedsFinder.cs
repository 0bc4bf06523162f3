/*
 * Returns the plain blocks of a tree that need coded counterparts by passing all of the tree's
 * plain blocks through the injected extractor.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder
{
    public class PlainBlocksToCreateCodedsFinder : IPlainBlocksToCreateCodedsFinder
    {
        protected IPlainBlockExtractor PlainBlockExtractor { get; private set; }

        public PlainBlocksToCreateCodedsFinder(IPlainBlockExtractor plainBlockExtractor)
        {
            // A null extractor is rejected at construction.
            PlainBlockExtractor = plainBlockExtractor ?? throw new System.ArgumentNullException(nameof(plainBlockExtractor));
        }

        public IEnumerable<IFPlainBlock> GetPlainsToCreateCodeds(IPlainTreeBase treeBase)
        {
            // A null treeBase makes ?. yield null, and ?? then throws ArgumentNullException; a
            // tree whose GetAllPlainBlocks returns null throws the same way.
            return PlainBlockExtractor.GetFPlainBlocks(treeBase?.GetAllPlainBlocks() ?? throw new System.ArgumentNullException(nameof(treeBase)));
        }
    }
}
