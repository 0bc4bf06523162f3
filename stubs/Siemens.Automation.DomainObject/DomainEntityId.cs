// Stands in for the host framework's Siemens.Automation.DomainObject class DomainEntityId, as the PLC languages name it.
namespace Siemens.Automation.DomainObject
{
    public class DomainEntityId
    {
    }
}
