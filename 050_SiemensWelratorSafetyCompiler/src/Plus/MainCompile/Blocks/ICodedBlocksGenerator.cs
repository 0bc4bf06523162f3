/*
 * Declares generation of coded blocks from plain blocks. One call covers a full set of plains and
 * a second covers uncalled blocks, and both take a block reference resolver.
 */
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal interface ICodedBlocksGenerator
    {
        void GenerateCodedBlocks(IBlockReferenceResolver blockReferenceResolver, IEnumerable<IFPlainBlock> allPlains);
        void GenerateUnusedCodedBlocks(IBlockReferenceResolver blockReferenceResolver, IEnumerable<IFPlainBlock> getUncalledBlocksToCreateCodeds);
    }
}
