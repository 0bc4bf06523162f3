// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface address of a connection's node, as
// the PLC languages use it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamNodeAddress
    {
        /// <summary>The full name of the address, the interfaces on the way to the device included.</summary>
        string Identifier { get; }
    }
}
