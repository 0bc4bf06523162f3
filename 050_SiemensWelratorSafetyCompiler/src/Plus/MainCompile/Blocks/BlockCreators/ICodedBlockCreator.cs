/*
 * Declares a creator that reports whether it handles, or has handled, a plain block, and turns one
 * plain block into a sequence of coded blocks, which may hold several or none.
 */
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal interface ICodedBlockCreator
    {
        bool HandlesPlain(IFPlainBlock plainBlock);
        bool HandledPlain(IFPlainBlock plainBlock);
        IEnumerable<IFCodedBlock> CreateFrom(IFPlainBlock plainBlock);
    }
}
