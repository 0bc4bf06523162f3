// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IOamControlVariables: the
// item of a control-and-monitor job that reads or writes variables of a connected device.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamControlVariables
    {
    }
}
