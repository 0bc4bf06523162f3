// Stands in for the host framework's Siemens.Automation.DomainObject interface IDomainObjectProvider, as the PLC languages name it.
namespace Siemens.Automation.DomainObject
{
    public interface IDomainObjectProvider
    {
    }
}
