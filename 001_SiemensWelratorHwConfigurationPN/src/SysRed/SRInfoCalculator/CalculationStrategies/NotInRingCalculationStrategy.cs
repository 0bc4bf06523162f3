/*
 * Computes the data hold time as watchdog factor times update time. The redundancy data hold time
 * is the larger of two sums, and one of them adds the controller's maximum roundtrip delay.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    using System;

    internal class NotInRingCalculationStrategy : SysRedInfoCalculationStrategyBase
    {
        #region members
        private int PnIoMaxRoundtripDelay
        {
            get;
            set;
        }
        #endregion members

        #region methods
        protected override void CollectInputParams(IIoDeviceInterface deviceInterface)
        {
            base.CollectInputParams(deviceInterface);

            PnIoMaxRoundtripDelay = deviceInterface.FirstAttachedController.PnIoMaxRoundtripDelay;
        }

        protected override int CalculateRedundancyDataHoldTime()
        {
            var equ9Result = PnIoCPULoss + 2 * DataHoldTime + PnIoCPUSU + PnIoMaxSwitchOverTime;
            // Example: update time 4 and watchdog factor 3 give DataHoldTime 12. With loss 100, SU
            // 50, switchover 30 and roundtrip 30, the sums are 204 and 30 + 2 + 36 + 50 + 30 =
            // 148, so 204 is returned.
            var equ11Result = CalculateEqu11(PnIoMaxRoundtripDelay, UpdateTime, DataHoldTime, PnIoCPUSU, PnIoMaxSwitchOverTime);

            return (int)Math.Ceiling(Math.Max(equ9Result, equ11Result));
        }

        protected override void CalculateDataHoldTime()
        {
            DataHoldTime = PnIoWatchdogFactor * UpdateTime;
        }

        internal double CalculateEqu11(int pnIoMaxRoundtripDelay, float updateTime, double dataHoldTime, int pnIoCPUSU, int pnIoMaxSwitchOverTime)
        {
            return pnIoMaxRoundtripDelay + 0.5 * updateTime + 3 * dataHoldTime + pnIoCPUSU + pnIoMaxSwitchOverTime;
        }
        #endregion //methods
    }
}
