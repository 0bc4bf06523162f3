// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface: the control-and-monitor access of a
// connection, which makes the items that read or write variables.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamControlAndMonitor
    {
        IOamControlVariables CreateControlVariables();

        /// <summary>Reads and writes variables of the device (OAM variable requests).</summary>
        IOamVariableControl VariableController { get; }
    }
}
