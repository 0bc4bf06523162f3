/*
 * Describes the online side of a CPU, linked back to its offline IUnspecificCpu through Cpu. It
 * carries the operating mode, an event for mode changes, and flags for online state, failsafe
 * support and an active F-PLC.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents the online counterpart of a CPU.
    /// </summary>
    public interface IUnspecificOnlineCpu : ICpuBase, IProgrammableDevice
    {
        IUnspecificCpu Cpu { get; }

        event OperationModeChangedDelegate OperationModeChanged;

        OnlineOperatingMode OperationMode { get; }

        bool IsActiveFPlc { get; }

        string OnlinePlcName { get; }

        bool IsFailsafeSupported { get; }

        bool IsOnline { get; }
    }
}
