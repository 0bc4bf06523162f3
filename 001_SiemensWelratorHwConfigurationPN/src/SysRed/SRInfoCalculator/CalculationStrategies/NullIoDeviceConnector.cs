/*
 * Connector used when no IO system is found. Both values are always zero, which makes DataHoldTime
 * zero in either strategy.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    internal class NullIoDeviceConnector : IIoDeviceConnector
    {
        #region properties

        public long PnIoWatchdogFactor => 0;

        public float UpdateTime => 0;
        #endregion //properties
    }
}
