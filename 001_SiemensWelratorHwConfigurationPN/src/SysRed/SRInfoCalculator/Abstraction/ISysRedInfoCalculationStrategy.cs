/*
 * Contract for one algorithm that computes SRInfoDataValues from an IIoDeviceInterface and its
 * switch-over time, controller and connector values.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Abstraction
{
    internal interface ISysRedInfoCalculationStrategy
    {
        SRInfoDataValues Calculate(IIoDeviceInterface deviceInterface);
    }
}
