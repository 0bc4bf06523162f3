// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface ISPS7Connection, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface ISPS7Connection
    {
        /// <summary>The state of the connection.</summary>
        OamConnectionState State { get; }

        /// <summary>The blocks on the device.</summary>
        IOamBlockDirectory Blocks { get; }

        /// <summary>The diagnostics of the device.</summary>
        IOamDiagnostics Diagnose { get; }

        /// <summary>The operating state of the device.</summary>
        IOamNodeControl NodeControl { get; }

        /// <summary>The callbacks of the connection's state changes.</summary>
        IOamInfoCallbacks StateChanges { get; }

        /// <summary>The control-and-monitor access of the connection.</summary>
        IOamControlAndMonitor ControlAndMonitor { get; }

        /// <summary>The job control of the connection.</summary>
        IOamJobControl JobControl { get; }
    }
}
