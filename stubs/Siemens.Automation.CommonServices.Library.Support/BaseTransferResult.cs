// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support class BaseTransferResult, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support
{
    public class BaseTransferResult
    {
    }
}
