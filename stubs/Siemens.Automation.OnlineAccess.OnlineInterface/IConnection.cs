// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IConnection, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IConnection : System.IDisposable
    {
        /// <summary>The state of the connection.</summary>
        OamConnectionState State { get; }

        /// <summary>The protocol of the connection.</summary>
        OamConnectionType Type { get; }

        /// <summary>The blocks on the device.</summary>
        IOamBlockDirectory Blocks { get; }

        /// <summary>The operating state of the device.</summary>
        IOamNodeControl NodeControl { get; }

        /// <summary>The device node the connection leads to.</summary>
        IOamNode Node { get; }

        /// <summary>Closes the connection.</summary>
        void Disconnect();
    }
}
