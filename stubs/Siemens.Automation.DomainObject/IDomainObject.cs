// Stands in for the host framework's Siemens.Automation.DomainObject interface IDomainObject, as the PLC languages name it.
namespace Siemens.Automation.DomainObject
{
    public interface IDomainObject
    {
        DomainEntityId EntityId { get; }
    }
}
