using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges.BlockRangeCalculator
{
    internal class LowerBoundAlgorithm : BlockNumberBoundaryAlgorithmBase
    {
        #region Overrides BlockNumberBoundaryAlgorithmBase

        /// <summary>
        /// line 2 in
        /// 14.15 When calculating blocks to be checked when importing from a project:
        /// </summary>
        /// <exception cref="System.ArgumentNullException">When completeRange is null</exception>
        public override int Calculate(BlockRange completeRange)
        {
            if (null == completeRange)
            {
                throw new ArgumentNullException("completeRange");
            }

            // Midpoint of the range, rounded down; written as lower + (upper - lower) / 2 so the
            // sum cannot overflow. Example: 1..65535 gives 1 + 32767 = 32768.
            return completeRange.LowerBound + (completeRange.UpperBound - completeRange.LowerBound) / 2;
        }
        #endregion
    }
    
    internal class LowerMainSafetyAlgorithm : BlockNumberBoundaryAlgorithmBase
    {
        #region Overrides BlockNumberBoundaryAlgorithmBase

        /// <summary>
        /// LowerBoundNoExtAlgorithm implements
        /// line 8 in
        /// 14.15 When calculating blocks to be checked when importing from a project:
        /// </summary>
        /// <exception cref="System.ArgumentNullException">When completeRange is null</exception>
        public override int Calculate(BlockRange completeRange)
        {
            if (null == completeRange)
            {
                throw new ArgumentNullException("completeRange");
            }

            // chapter 6.5.7 (CRS Safety Programming)
            // The main safety blocks as part of a safety program are always loaded along with the other vital blocks in a project.
            // Therefore requesting calac main safety ranges with upperBound == 0 is not supported by main safety client.
            // Upload of main safety blocks will require a different implementation, because there no defined main safety blocks.
            const int c_DummyLowerBound = 1;

            // A zero lower bound, such as the (0, 0) returned on a failed attribute read, is
            // replaced by 1.
            if (completeRange.LowerBound == 0)
            {
                return c_DummyLowerBound;
            }

            return completeRange.LowerBound;
        }
        #endregion
    }
    
    internal class UpperBoundAlgorithm : BlockNumberBoundaryAlgorithmBase
    {
        #region Overrides BlockNumberBoundaryAlgorithmBase

        /// <exception cref="System.ArgumentNullException">When completeRange is null</exception>
        public override int Calculate(BlockRange completeRange)
        {
            if (null == completeRange)
            {
                throw new ArgumentNullException("completeRange");
            }

            return completeRange.UpperBound;
        }
        #endregion
    }
    internal class UpperMainSafetyAlgorithm : BlockNumberBoundaryAlgorithmBase
    {
        private readonly IBlockNumberBoundaryAlgorithm m_LowerSafetyAlgorithm;
        
        public UpperMainSafetyAlgorithm(IBlockNumberBoundaryAlgorithm lowerSafetyAlgorithm)
        {
            m_LowerSafetyAlgorithm = lowerSafetyAlgorithm ?? throw new ArgumentNullException("lowerSafetyAlgorithm");
        }
        #region Implementation of IBlockNumberBoundaryAlgorithm

        /// <summary>
        /// Example: range 1..65535 gives midpoint 32768, so the upper bound is 32767. Passes a null
        /// range on to the lower algorithm instead of checking it here.
        /// </summary>
        public override int Calculate(BlockRange completeRange)
        {
            // Summary section 14.15 implements Lower, Upper and ExUpper
            // as LowerMainSafety = Lower and UpperBoundNoExt = ExUpper(= LowerMainSafety -1)
            // therefore ExUpper must be the same BlockNumber as LowerMainSafety
            return m_LowerSafetyAlgorithm.Calculate(completeRange) - 1;
        }
        #endregion
    }
}
