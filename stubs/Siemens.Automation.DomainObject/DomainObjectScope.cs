// Stands in for the host framework's Siemens.Automation.DomainObject class DomainObjectScope, as the PLC languages name it.
namespace Siemens.Automation.DomainObject
{
    public class DomainObjectScope
    {
    }
}
