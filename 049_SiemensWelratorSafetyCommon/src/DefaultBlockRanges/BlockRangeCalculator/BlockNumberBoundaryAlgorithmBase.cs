/*
 * Abstract base for algorithms that reduce a complete block number range to one bound number. Each
 * subclass supplies Calculate, and the calculator factory decides which subclass serves as the
 * lower bound and which as the upper bound.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges.BlockRangeCalculator
{
    internal abstract class BlockNumberBoundaryAlgorithmBase : IBlockNumberBoundaryAlgorithm
    {
        #region Constructors
		protected BlockNumberBoundaryAlgorithmBase()
        {
        }
        #endregion
        
        #region Implementation of IBlockNunberBoundaryAlgorithm

        /// <exception cref="System.ArgumentNullException">When completeRange is null</exception>
        public abstract int Calculate(BlockRange completeRange);
        #endregion
    }
}
