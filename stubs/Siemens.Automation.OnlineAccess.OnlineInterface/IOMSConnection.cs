// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IOMSConnection, as the PLC languages name it
// (a connection: the connection service closes it, the target info providers take it).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOMSConnection : IConnection
    {
        /// <summary>The name of the connection.</summary>
        string Name { get; }

        /// <summary>The session of the device's object model.</summary>
        Siemens.Automation.OMSPlus.Managed.ClientSession ClientSession { get; }

        /// <summary>The operating state of the device.</summary>
        IOamNodeControl NodeControl { get; }

        /// <summary>The callbacks of the connection's state changes.</summary>
        IOamInfoCallbacks StateChanges { get; }
    }
}
