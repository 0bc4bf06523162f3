/*
 * Declares one public method that takes a plain tree and returns the plain blocks to create coded
 * blocks for.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder
{
    public interface IPlainBlocksToCreateCodedsFinder
    {
        IEnumerable<IFPlainBlock> GetPlainsToCreateCodeds(IPlainTreeBase plainTree);
    }
}
