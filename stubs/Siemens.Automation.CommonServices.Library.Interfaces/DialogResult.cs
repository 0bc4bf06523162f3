// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Interfaces class DialogResult.
namespace Siemens.Automation.CommonServices.Library.Interfaces
{
    public class DialogResult
    {
    }
}
