/*
 * Declares one operation that applies optimization configuration to a sequence of F blocks,
 * returning nothing.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal interface IOptimizationConfigurator
    {
        void Optimize(IEnumerable<IFBlock> fBlocks);
    }
}
