// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface configuration of a connection's
// node, as the PLC languages use it: the board the device is reached through.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamNodeConfiguration
    {
        /// <summary>The board (interface of the engineering station) the device is reached through.</summary>
        IOamBoard Board { get; }
    }
}
