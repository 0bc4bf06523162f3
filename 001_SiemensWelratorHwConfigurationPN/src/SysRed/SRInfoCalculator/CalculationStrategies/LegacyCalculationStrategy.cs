/*
 * Computes the data hold time, the redundancy data hold time and the maximum takeover time from a
 * fixed MRP reconfiguration time of 200 with a 10% margin, and adds the CPU response delay to the
 * collected inputs. The two time results read DataHoldTime, so they are meaningful only after
 * CalculateDataHoldTime has run.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    using System;

    internal class LegacyCalculationStrategy : SysRedInfoCalculationStrategyBase
    {
        private const int s_MrpReconfigurationTime = 200;
        private const double s_DefaultDelta = 0.1;

        #region properties
        public int PnIoCPUResponseDelay { get; set; }
        #endregion //properties

        #region methods
        protected override void CollectInputParams(IIoDeviceInterface deviceInterface)
        {
            base.CollectInputParams(deviceInterface);

            PnIoCPUResponseDelay = deviceInterface.FirstAttachedController.PnIoCPUResponseDelay;
        }

        protected override int CalculateRedundancyDataHoldTime()
        {
            // Example: PnIoCPULoss 100, PnIoCPUSU 50, DataHoldTime 224 and PnIoMaxSwitchOverTime
            // 30 give 200 + 50 + 448 + 30 = 728.
            return (int)Math.Ceiling(Math.Max(s_MrpReconfigurationTime, PnIoCPULoss) + PnIoCPUSU + 2 * DataHoldTime + PnIoMaxSwitchOverTime);
        }

        protected override int CalculateMaxTakeOverTime()
        {
            var maxSwitchOverTimeInclResponseDelay = DataHoldTime + PnIoMaxSwitchOverTime + PnIoCPUResponseDelay;
            Double maxTakeOverTimeInMs;
            // The branch depends on whether CPU loss plus SU stays below 200. With loss 100, SU
            // 50, DataHoldTime 224, switchover 30, response delay 2 and update time 4, the first
            // branch gives 200 − 100 + 4 + 256 = 360.
            if (PnIoCPULoss + PnIoCPUSU < s_MrpReconfigurationTime)
            {
                maxTakeOverTimeInMs = s_MrpReconfigurationTime - PnIoCPULoss + UpdateTime + maxSwitchOverTimeInclResponseDelay;
            }
            else
            {
                // Because of RnD Issue PRO0089428 we will remove the UpdateTime from the formula
                maxTakeOverTimeInMs = PnIoCPUSU + DataHoldTime + maxSwitchOverTimeInclResponseDelay;
            }

            // The result is rounded up to whole hundreds, so 360 becomes 4.
            maxTakeOverTimeInMs = Math.Ceiling(maxTakeOverTimeInMs / 100);
            return (int)maxTakeOverTimeInMs;
        }

        protected override void CalculateDataHoldTime()
        {
            // Because of PRO0067961 data hold time can not be smaller than update time.
            if (UpdateTime == 0)
            {
                // Returning here avoids a division by zero below, for example when the connector
                // found no IO system.
                DataHoldTime = 0;
                return;
            }

            // data must arrive inside of this time interval.
            var equ = Math.Floor(s_MrpReconfigurationTime * (1 + s_DefaultDelta) / UpdateTime) + 1;
            DataHoldTime = Math.Max(equ, PnIoWatchdogFactor) * UpdateTime;
        }
        #endregion //methods
    }
}
