/*
 * Holds settable block number ranges for function blocks, functions, data blocks and the main
 * safety FB, FC and IDB.
 */
namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    public interface IBlockRangeRepository
    {
        Interface.BlockRange FunctionBlocks { get; set; }

        Interface.BlockRange Functions { get; set; }

        Interface.BlockRange DataBlocks { get; set; }

        /// <summary>
        /// The three main safety ranges are kept separately from the general FB, FC and DB ranges.
        /// </summary>
        Interface.BlockRange MainSafetyFB  { get; set; }

        Interface.BlockRange MainSafetyFC  { get; set; }

        Interface.BlockRange MainSafetyIdb { get; set; }
    }
}
