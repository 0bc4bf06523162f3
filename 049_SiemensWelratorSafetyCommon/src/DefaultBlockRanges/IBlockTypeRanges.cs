using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    /// <summary>
    ///   The block ranges specified for a specific block type (e.g. F-FBs or F-DBs)
    /// </summary>
    internal interface IBlockTypeRanges
    {
        /// <summary>
        /// The block type
        /// </summary>
        RangeType Type { get; }

        /// <summary>
        /// The input block type range
        /// </summary>
        BlockRange InputBlockRange { get; }


        /// <summary>
        /// The output block type range
        /// </summary>
        BlockRange OutputBlockRange { get; set; }
    }
}
