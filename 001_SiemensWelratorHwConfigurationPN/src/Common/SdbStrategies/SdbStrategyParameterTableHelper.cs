using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
    /// <summary>
    /// Pads parameter data blocks whose length is not a multiple of s_blockLengthAlignment.
    /// </summary>
    internal class SdbStrategyParameterTableHelper : ISdbStrategyParameterTableHelper
    {
        private const int s_blockLengthAlignment = 4;

        public virtual IList<byte[]> GetParamData(IEnumerable<ParameterDataBlockStruct> parameterDataBlocks)
        {

            if (parameterDataBlocks == null)
            {
                throw new ArgumentNullException("parameterDataBlocks");
            }


            IList<byte[]> list = new List<byte[]>();
            foreach (ParameterDataBlockStruct parameterDataBlock in parameterDataBlocks)
            {
                int num = parameterDataBlock.ToByteArray.Length;
                // Unaligned blocks are copied into a buffer of BlockLength bytes, so the tail
                // stays zero; for example 6 bytes with BlockLength 8 get 2 zero bytes.
                if (num % 4 != 0)
                {
                    byte[] array = new byte[parameterDataBlock.BlockLength];
                    Array.Copy(parameterDataBlock.ToByteArray, array, num);
                    list.Add(array);
                }
                else
                {
                    list.Add(parameterDataBlock.ToByteArray);
                }
            }

            return list;
        }
    }
}
