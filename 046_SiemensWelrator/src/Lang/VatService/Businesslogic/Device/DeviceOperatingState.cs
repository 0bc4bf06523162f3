/*
 * Classifies the condition reported by an IDeviceConditionProvider into starting, running,
 * stopped, halted and active. Each property asks the provider for a fresh condition on every read.
 * Nothing is cached, so two reads may see different states.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.Device
{
    /// <summary>
    /// Provides methods to get the current operating state of an existing device.
    /// </summary>
    internal class DeviceOperatingState : IVatDeviceOperatingState
    {
        private IDeviceConditionProvider ConditionProvider
        { get; }

        internal DeviceOperatingState(IDeviceConditionProvider conditionProvider)
        {
            ConditionProvider = conditionProvider;
        }

        public bool IsStarting
        {
            get
            {
                Condition condition = ConditionProvider.GetCondition();
                return condition == Condition.Starting;
            }
        }

        public bool IsRunning
        {
            get
            {
                Condition condition = ConditionProvider.GetCondition();
                // Run, Control and RunRedundant all count as running.
                return condition == Condition.Run
                    || condition == Condition.Control
                    || condition == Condition.RunRedundant;
            }
        }

        public bool IsStopped
        {
            get
            {
                Condition condition = ConditionProvider.GetCondition();
                return condition == Condition.Stop;
            }
        }

        public bool IsHalted
        {
            get
            {
                Condition condition = ConditionProvider.GetCondition();
                // Startup and StartupError count as halted here, not as starting; only
                // Condition.Starting makes IsStarting true.
                return condition == Condition.Halt
                    || condition == Condition.Hold
                    || condition == Condition.Startup
                    || condition == Condition.StartupError;
            }
        }

        public bool IsStoppedOrHalted
        {
            get
            {
                // Queries the provider twice, once per property, so a state change between the two
                // calls can be seen by either one.
                return IsStopped || IsHalted;
            }
        }

        public bool IsActive
        {
            get
            {
                Condition condition = ConditionProvider.GetCondition();
                // Every condition except Invalid and SimuliertStop counts as active, including
                // Stop and Halt.
                return condition != Condition.Invalid
                    && condition != Condition.SimuliertStop;
            }
        }
    }
}
