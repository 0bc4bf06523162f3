/*
 * Declares a public method that takes a sequence of plain blocks and returns a sequence of F plain
 * blocks.
 */
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder
{
    public interface IPlainBlockExtractor
    {
        IEnumerable<IFPlainBlock> GetFPlainBlocks(IEnumerable<IFPlainBlock> plains);
    }
}
