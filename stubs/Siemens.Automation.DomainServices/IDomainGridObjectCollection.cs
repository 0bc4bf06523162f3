// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainGridObjectCollection, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IDomainGridObjectCollection
    {
    }
}
