// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface node of a connection, as the PLC
// languages use it: the device's address and the configuration it is reached through.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamNode
    {
        /// <summary>The address of the device.</summary>
        IOamNodeAddress Address { get; }

        /// <summary>The configuration the device is reached through.</summary>
        IOamNodeConfiguration Configuration { get; }
    }
}
