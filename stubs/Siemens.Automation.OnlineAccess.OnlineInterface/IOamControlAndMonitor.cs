// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface: the control-and-monitor access of a
// connection, which makes the items that read or write variables.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamControlAndMonitor
    {
        IOamControlVariables CreateControlVariables();
    }
}
