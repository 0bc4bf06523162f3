// Stands in for the host framework's connection to a device (the IConnection its connection service opens): an open
// S7 protocol connection (SPS7) to the stand-in controller (stubs/Devices/Controller.cs), with the list of its blocks.
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Automation.DomainServices
{
    public sealed class OnlineConnection : IConnection, ISPS7Connection
    {
        public OnlineConnection(Siemens.Automation.ObjectFrame.ICoreObject target, Stubs.Devices.Controller controller, string connectionType, string address)
        {
            Target = target;
            Controller = controller;
            ConnectionType = connectionType;
            Address = address;
            Blocks = new ControllerBlockDirectory(this);
        }

        /// <summary>The online target the connection was opened for.</summary>
        public Siemens.Automation.ObjectFrame.ICoreObject Target { get; }

        /// <summary>The controller the connection leads to.</summary>
        public Stubs.Devices.Controller Controller { get; }

        /// <summary>The type of the connection ("SPS7").</summary>
        public string ConnectionType { get; }

        /// <summary>The address the connection was opened to.</summary>
        public string Address { get; }

        public OamConnectionState State { get; private set; } = OamConnectionState.Connected;

        public OamConnectionType Type => OamConnectionType.s7Protocol;

        public IOamBlockDirectory Blocks { get; }

        public IOamNodeControl NodeControl => null;

        public IOamNode Node => null;

        public IOamDiagnostics Diagnose => null;

        public IOamInfoCallbacks StateChanges => null;

        public IOamControlAndMonitor ControlAndMonitor => null;

        public IOamJobControl JobControl => null;

        public void Disconnect() => State = OamConnectionState.Closed;

        /// <summary>Releasing the connection closes it.</summary>
        public void Dispose() => Disconnect();
    }
}
