/*
 * Declares three ways to update block numbers: across an F program filtered by a predicate, for
 * one offline block with given ranges and a numbers finder, or for a single F block.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal interface IBlockNumbersUpdater
    {
        void UpdateBlocksNumbers(IFProgram fProgram, Func<IOfflineBlockBase, bool> selection);

        void UpdateBlockNumber(IOfflineBlockBase block, IFProgramBlockRanges blockRanges, IBlockNumbersFinder blockNumbersFinder);

        void UpdateBlockNumber(IFBlock fBlock);
    }
}
