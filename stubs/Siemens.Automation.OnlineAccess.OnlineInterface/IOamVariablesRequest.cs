// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface: the request of a control-and-monitor
// item (ReadRequestData, WriteRequestData): how many variables, and the buffer that addresses them.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamVariablesRequest
    {
        byte VariablesCount { get; set; }

        byte[] RequestBuffer { get; set; }
    }
}
