// Stands in for the host framework's Siemens.Automation.DomainObject interface IDomainEntityIdFactory, as the PLC languages name it.
namespace Siemens.Automation.DomainObject
{
    public interface IDomainEntityIdFactory
    {
    }
}
