/*
 * Answers two separate questions about a block: whether it is relevant for make and whether it is
 * in scope.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile
{
    internal interface ICompileFilter
    {
        bool IsRelevantForMake(IBlockInfo blockInfo);
        
        bool IsObjectInScope(IBlockInfo blockInfo);
    }
}
