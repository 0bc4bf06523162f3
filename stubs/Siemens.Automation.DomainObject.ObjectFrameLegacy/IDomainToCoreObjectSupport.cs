// Stands in for the host framework's Siemens.Automation.DomainObject.ObjectFrameLegacy interface IDomainToCoreObjectSupport, as the PLC languages name it.
namespace Siemens.Automation.DomainObject.ObjectFrameLegacy
{
    public interface IDomainToCoreObjectSupport
    {
    }
}
