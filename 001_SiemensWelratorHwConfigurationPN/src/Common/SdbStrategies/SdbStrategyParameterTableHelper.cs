/*
 * Turns parameter data blocks into a list of byte arrays, one per block in input order. Any block
 * whose data length is not a multiple of 4 is padded to its BlockLength.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
    internal class SdbStrategyParameterTableHelper : ISdbStrategyParameterTableHelper
    {
        private const int s_blockLengthAlignment = 4;

        public virtual IList<byte[]> GetParamData(IEnumerable<ParameterDataBlockStruct> parameterDataBlocks)
        {

            if (parameterDataBlocks == null)
            {
                throw new ArgumentNullException("parameterDataBlocks");
            }


            IList<byte[]> paramData = new List<byte[]>();
            foreach (ParameterDataBlockStruct parameterDataBlock in parameterDataBlocks)
            {
                int dataLength = parameterDataBlock.ToByteArray.Length;
                // Example: 6 bytes of data with a BlockLength of 8 are copied into a new 8-byte
                // array whose last two bytes stay zero. Aligned blocks are added exactly as
                // ToByteArray returns them.
                if (dataLength % 4 != 0)
                {
                    byte[] paddedBlock = new byte[parameterDataBlock.BlockLength];
                    Array.Copy(parameterDataBlock.ToByteArray, paddedBlock, dataLength);
                    paramData.Add(paddedBlock);
                }
                else
                {
                    paramData.Add(parameterDataBlock.ToByteArray);
                }
            }

            return paramData;
        }
    }
}
