/*
 * Returns a block's interface dependencies, either first level only or over multiple levels, and
 * its first-level body dependencies. Each query also takes a predicate over block infos as its
 * block selector. Body dependencies have no multi-level variant here.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Dependencies
{
    internal interface IBlockDependencyProvider
    {
        IEnumerable<IBlockInfo> GetFirstLevelInterfaceDependencies(IBlockInfo blockInfo, System.Func<IBlockInfo, bool> blockSelector);

        IEnumerable<IBlockInfo> GetMultiLevelInterfaceDependencies(IBlockInfo blockInfo, System.Func<IBlockInfo, bool> blockSelector);

        IEnumerable<IBlockInfo> GetFirstLevelBodyDependencies(IBlockInfo blockInfo, System.Func<IBlockInfo, bool> blockSelector);
    }
}
