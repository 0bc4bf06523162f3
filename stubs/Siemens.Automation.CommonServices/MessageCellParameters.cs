// Stands in for the host framework's Siemens.Automation.CommonServices.MessageCellParameters.
namespace Siemens.Automation.CommonServices
{
    public class MessageCellParameters
    {
    }
}
