/*
 * Builds a station name alias table as bytes from device SDB strategies, with a layout chosen by
 * redundancy level. R1 merges the alias subblocks of every strategy that returns any into one
 * StationNameAliasTable1_1. Any other level wraps only the first strategy's subblocks in an AR
 * block. Both paths align the block before serializing it.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions;
    using System.Collections.Generic;

    /// <summary>
    /// NameAliasTableBuilder
    /// </summary>
    internal static class NameAliasTableBuilder
    {
        /// <summary>
        /// Generate name alias table.
        /// </summary>
        /// <param name="redundancyLevel">redundancy level</param>
        /// <param name="sdbStrategies">Sdb strategy</param>
        /// <returns>name alias table</returns>
        public static byte[] Generate(RedundancyLevel redundancyLevel, IPnDeviceSdbStrategy[] sdbStrategies)
        {
            // A null or empty array returns an empty byte array here, so GetNameAliasTableUnderR1
            // can read sdbStrategies[0] without a bounds check.
            if ((sdbStrategies == null) || (sdbStrategies.Length == 0))
            {
                return new byte[0];
            }

            // Every level other than R1 takes the single-strategy path.
            if (redundancyLevel == RedundancyLevel.R1)
            {
                return GetNameAliasTableR1(sdbStrategies);
            }
            else
            {
                return GetNameAliasTableUnderR1(sdbStrategies);
            }
        }

        /// <summary>
        /// If redundancy level is R1
        /// </summary>
        /// <param name="sdbStrategies">Sdb strategies</param>
        /// <returns>name alias table</returns>
        private static byte[] GetNameAliasTableR1(IPnDeviceSdbStrategy[] sdbStrategies)
        {
            StationNameAliasTable1_1 stationNameAliasTable = new StationNameAliasTable1_1();
            foreach (IPnDeviceSdbStrategy sdbStrategy in sdbStrategies)
            {
                IList<byte[]> subblocks = sdbStrategy.GetStationNameAliases();
                // Strategies returning null or no subblocks are skipped. Even when all are
                // skipped, the result is the aligned table, not an empty array as in the under-R1
                // path.
                if (subblocks != null && subblocks.Count > 0)
                {
                    stationNameAliasTable.AddSubblocks(subblocks);
                }
            }
            stationNameAliasTable.AlignmentBlock();
            return stationNameAliasTable.ToByteArray;
        }


        /// <summary>
        /// If redundancy level is under R1
        /// </summary>
        /// <param name="sdbStrategies">Sdb strategies</param>
        /// <returns>name alias table</returns>
        private static byte[] GetNameAliasTableUnderR1(IPnDeviceSdbStrategy[] sdbStrategies)
        {
            // Only the first strategy is read at this level. Aliases from any further strategies
            // are not used.
            IList<byte[]> subblocks = sdbStrategies[0].GetStationNameAliases();
            if (subblocks == null || subblocks.Count == 0)
            {
                return new byte[0];
            }

            // AR block
            ARBlockStruct arBlock = new ARBlockStruct();
            foreach (byte[] subblock in subblocks)
            {
                arBlock.AddSubblock(subblock);
            }
            // Alignment runs once after all subblocks are added, so any padding follows the final
            // content.
            arBlock.AlignmentBlock();

            return arBlock.ToByteArray;
        }
    }
}
