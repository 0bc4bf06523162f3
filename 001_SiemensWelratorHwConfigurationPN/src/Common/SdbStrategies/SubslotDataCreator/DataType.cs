/*
 * Input is 1 and Output is 0, so a default DataType value is Output.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator
{
    internal enum DataType
    {
        Input = 1,
        Output = 0
    }
}
