using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Service that allows monitoring the values of variables in the interface via MonitorCycle event.</summary>
    [PublicUse]
    public interface IMonitorService
    {
        /// <summary>Starts the monitoring.</summary>
        void StartMonitoring();

        /// <summary>Stops the monitoring.</summary>
        void StopMonitoring();

        /// <summary>Gets a value indicating whether monitoring is activated.</summary>
        bool IsMonitoring { get; }

        /// <summary>Event that is raised to update the main window.</summary>
        event EventHandler<MonitorCycleEventArgs> MonitorCycle;

        /// <summary>Provides information when the monitor state has changed.</summary>
        event EventHandler<MonitorStateChangeEventArgs> MonitorStateChange;

        /// <summary>Connection was established.</summary>
        event DeviceResultHandler ConnectionStateChanged;
    }
}
