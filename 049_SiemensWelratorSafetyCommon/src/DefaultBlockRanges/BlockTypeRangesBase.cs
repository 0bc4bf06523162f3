/*
 * Base for objects that tie one block type's ranges to two repositories: an input repository the
 * range is read from and an output repository it is written to. Subclasses expose the input range
 * read-only, the output range read-write, and the range type they serve. When the safety client
 * fails, the service copies the input range into the output range.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    internal abstract class BlockTypeRangesBase : IBlockTypeRanges
    {
        /// <summary>
        /// Both repositories are required, so the abstract range properties in subclasses can rely
        /// on them.
        /// </summary>
        protected BlockTypeRangesBase(IBlockRangeRepository inputRangeRepository, IBlockRangeRepository outputRangeRepository)
        {
            this.InputRangeRepository = inputRangeRepository ?? throw new ArgumentNullException("inputRangeRepository");
            this.OutputRangeRepository = outputRangeRepository ?? throw new ArgumentNullException("outputRangeRepository");
        }
        protected IBlockRangeRepository InputRangeRepository
        {
            get;
        }

        protected IBlockRangeRepository OutputRangeRepository
        {
            get;
        }

        #region Implementation of IBlockTypeRanges

        public abstract BlockRange InputBlockRange
        {
            get;
        }

        public abstract BlockRange OutputBlockRange
        {
            get;
            set;
        }

        public abstract RangeType Type
        {
            get;
        }
        #endregion
    }
}
