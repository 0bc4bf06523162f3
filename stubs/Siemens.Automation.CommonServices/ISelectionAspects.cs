// Stands in for the host framework's Siemens.Automation.CommonServices interface ISelectionAspects, as the PLC languages name it: the local selection provider an editor offers for an aspect id.
namespace Siemens.Automation.CommonServices
{
    public interface ISelectionAspects
    {
        ILocalSelectionProvider Enquire(string id);
    }
}
