/*
 * Builds the calculator for a range type by choosing one lower-bound and one upper-bound algorithm
 * and wrapping them, together with the block type ranges, in an FCpuCalculation. The algorithms
 * chosen for the three main-safety types cover the lower half of a complete range, and those for
 * every other type cover the upper half. For a complete range 1..100 the other types yield lower
 * 50 and upper 100, while the main-safety types yield lower 1 and upper 49. Every call creates new
 * algorithm and calculator objects.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges.BlockRangeCalculator
{
    internal class BlockRangeCalculatorFactory : AbstractFactory, IBlockRangeCalculatorFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Siemens.Simatic.Safety.Common.DefaultBlockRanges.BlockRangeCalculator.BlockRangeCalculatorFactory"/> class.
        /// </summary>
        /// <param name="serviceContainer">a service container</param>
        /// <exception cref="System.ArgumentNullException">When serviceContainer is null</exception>
        public BlockRangeCalculatorFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }
        
        #region overrides AbstractFactory
        /// <summary>
        /// Registers nothing, because calculators and algorithms are created directly with new.
        /// </summary>
        protected override void RegisterServices()
        {
        }
        #endregion
        
        #region Implementation of IBlockRangeCalculatorFactory
        public IBlockRangeCalculator CreateCalculator(IBlockTypeRanges blockTypeRanges, RangeType type)
        {
            var lowerBoundAlgorithm = this.CreateLowerBoundAlgorithm(type);
            var upperBoundAlgorithm = this.CreateUpperBoundAlgorithm(type);
            return new FCpuCalculation(lowerBoundAlgorithm, upperBoundAlgorithm, blockTypeRanges);
        }

        /// <summary>
        /// The main-safety types start at the complete range's own lower bound, or at 1 when that
        /// bound is 0. All other types start at the midpoint LowerBound + (UpperBound - LowerBound)
        /// / 2. For 1..100 that is 1 + 49 = 50.
        /// </summary>
        private IBlockNumberBoundaryAlgorithm CreateLowerBoundAlgorithm(RangeType type)
        {
            if (RangeType.IncludingExistingFMMainSafety == type || RangeType.IncludingExistingFMMainSafetyG120 == type || 
                RangeType.IncludingFMMainSafety == type)
            {
                return new LowerMainSafetyAlgorithm();
            }
            else
            { 
                return new LowerBoundAlgorithm();
            }
        }
        
        /// <summary>
        /// Uses the same three-type test as CreateLowerBoundAlgorithm, so a range type always gets
        /// a matching pair of algorithms.
        /// </summary>
        private IBlockNumberBoundaryAlgorithm CreateUpperBoundAlgorithm(RangeType type)
        {
            if (RangeType.IncludingExistingFMMainSafety == type || RangeType.IncludingExistingFMMainSafetyG120 == type || 
                RangeType.IncludingFMMainSafety == type)
            {
                // The upper bound is one below the midpoint that the default lower-bound algorithm
                // returns. The main-safety part therefore ends just before the point where the
                // other types' part begins: 49 against 50 for 1..100.
                return new UpperMainSafetyAlgorithm(new LowerBoundAlgorithm());
            }
            else
            { 
                return new UpperBoundAlgorithm();
            }
        }
		#endregion
    }
}
