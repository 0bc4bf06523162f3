/*
 * Base for strategies that compute redundancy data hold time and maximum takeover time for an IO
 * device interface. Calculate first copies inputs from the first attached controller, the
 * interface and its IO device connector into protected properties. The subclass then derives
 * DataHoldTime from them, and both results are computed from that shared state.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Abstraction;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    internal abstract class SysRedInfoCalculationStrategyBase : ISysRedInfoCalculationStrategy
    {
        protected int PnIoCPULoss { get; set; }
        protected int PnIoCPUSU { get; set; }
        protected long PnIoWatchdogFactor { get; set; }
        protected double DataHoldTime { get; set; }
        protected float UpdateTime { get; set; }
        protected int PnIoMaxSwitchOverTime { get; set; }

        public virtual SRInfoDataValues Calculate(IIoDeviceInterface deviceInterface)
        {
            var redundancyData = new SRInfoDataValues();

            CollectInputParams(deviceInterface);
            // The order matters, because both results read the properties filled in by
            // CollectInputParams.
            redundancyData.RedundancyDataHoldTime = CalculateRedundancyDataHoldTime();
            redundancyData.MaxTakeOverTime = CalculateMaxTakeOverTime();

            return redundancyData;
        }

        protected virtual void CollectInputParams(IIoDeviceInterface deviceInterface)
        {
            // Only the first attached controller supplies the CPU loss and CPU SU inputs.
            var attachedController = deviceInterface.FirstAttachedController;
            PnIoCPULoss = attachedController.PnIoCPULoss;
            PnIoCPUSU = attachedController.PnIoCPUSU;

            PnIoMaxSwitchOverTime = deviceInterface.PnIoMaxSwitchOverTime;

            var ioDeviceConnector = deviceInterface.IoDeviceConnector;
            PnIoWatchdogFactor = ioDeviceConnector.PnIoWatchdogFactor;
            UpdateTime = ioDeviceConnector.UpdateTime;

            // Runs last, so a subclass can derive DataHoldTime from all the values gathered above.
            CalculateDataHoldTime();
        }

        protected abstract int CalculateRedundancyDataHoldTime();

        protected virtual int CalculateMaxTakeOverTime() => CalculateExtendedMaxTakeOverTime();

        /// <summary>
        /// Sums in double and rounds up in units of 100. Example: PnIoCPUSU 200, DataHoldTime 300,
        /// PnIoMaxSwitchOverTime 100 and UpdateTime 8 give 200 + 600 + 100 + 4 = 904; divided by
        /// 100 that is 9.04, and the ceiling is 10.
        /// </summary>
        protected int CalculateExtendedMaxTakeOverTime() => (int)Math.Ceiling((PnIoCPUSU + 2 * DataHoldTime + PnIoMaxSwitchOverTime + 0.5 * UpdateTime) / 100d);

        protected abstract void CalculateDataHoldTime();
    }
}
