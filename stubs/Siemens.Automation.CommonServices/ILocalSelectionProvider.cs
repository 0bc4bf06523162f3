// Stands in for the host framework's Siemens.Automation.CommonServices interface ILocalSelectionProvider, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public interface ILocalSelectionProvider : IDomainSelectionProvider, ISelectionProvider
    {
    }
}
