// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface node control of a connection, as the
// PLC languages use it: the operating state of the device and the command that stops it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamNodeControl
    {
        /// <summary>The operating state of the device.</summary>
        OamRemoteCondition RemoteCondition { get; }

        /// <summary>Puts the device into its stop state.</summary>
        void Stop();
    }
}
