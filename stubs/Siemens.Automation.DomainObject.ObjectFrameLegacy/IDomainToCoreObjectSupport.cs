// Stands in for the host framework's Siemens.Automation.DomainObject.ObjectFrameLegacy interface IDomainToCoreObjectSupport, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainObject;
namespace Siemens.Automation.DomainObject.ObjectFrameLegacy
{
    public interface IDomainToCoreObjectSupport
    {
        ICoreObject TryGetCoreObject(System.Type role, DomainEntityId id);
        ICoreObject TryGetCoreObject(System.Type role, IDomainObject domainObject);
    }
}
