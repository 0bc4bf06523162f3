// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface board of a connection, as the PLC
// languages use it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamBoard
    {
        /// <summary>The name of the board.</summary>
        string Name { get; }
    }
}
