/*
 * Base for calculators that produce a default block range from three parts: a lower-bound
 * algorithm, an upper-bound algorithm and the block type ranges. Subclasses implement Calculate
 * from these. The factory passes in the algorithms chosen for a range type, so a subclass does not
 * need to know which type it serves.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges.BlockRangeCalculator
{
    internal abstract class BlockRangeCalculatorBase : IBlockRangeCalculator
    {
        #region Constructors
		/// <summary>
		/// Each argument is checked for null here, so subclasses can use the three get-only
		/// properties without checks of their own. The values are fixed for the life of the
		/// calculator.
		/// </summary>
		protected BlockRangeCalculatorBase(IBlockNumberBoundaryAlgorithm lowerBoundAlgorithm, IBlockNumberBoundaryAlgorithm upperBoundAlgorithm, IBlockTypeRanges blockTypeRanges)
        {
            this.LowerBoundAlgorithm = lowerBoundAlgorithm ?? throw new ArgumentNullException("lowerBoundAlgorithm");
            this.UpperBoundAlgorithm = upperBoundAlgorithm ?? throw new ArgumentNullException("upperBoundAlgorithm");
            this.BlockTypeRanges = blockTypeRanges ?? throw new ArgumentNullException("blockTypeRanges");
        }
        #endregion
        
        #region Properties
        protected IBlockNumberBoundaryAlgorithm LowerBoundAlgorithm
        {
            get;
        }
        protected IBlockNumberBoundaryAlgorithm UpperBoundAlgorithm
        {
            get;
        }
        protected IBlockTypeRanges BlockTypeRanges
        {
            get;
        }
        #endregion
        
        #region IBlockRangeCalculator interface implementation
        
        /// <summary>
        /// Calculates the default block range
        /// </summary>
        public abstract BlockRange Calculate();
        #endregion
    }
}
