/*
 * Four data kinds numbered 0 to 3; numerically InputOutputData equals InputData | OutputData.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator
{
    internal enum SubmoduleType
    {
        NoData = 0,
        InputData = 1,
        OutputData = 2,
        InputOutputData = 3
    }
}
