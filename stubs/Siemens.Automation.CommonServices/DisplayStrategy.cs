// Stands in for the host framework's Siemens.Automation.CommonServices.DisplayStrategy.
namespace Siemens.Automation.CommonServices
{
    public enum DisplayStrategy
    {
        Dialog
    }
}
