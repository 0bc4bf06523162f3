/*
 * Declares turning a sequence of ParameterDataBlockStruct into a list of byte arrays.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
    internal interface ISdbStrategyParameterTableHelper
    {
        IList<byte[]> GetParamData(IEnumerable<ParameterDataBlockStruct> parameterDataBlocks);
    }
}
