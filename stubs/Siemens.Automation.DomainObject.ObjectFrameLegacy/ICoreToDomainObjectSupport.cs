// Stands in for the host framework's Siemens.Automation.DomainObject.ObjectFrameLegacy interface ICoreToDomainObjectSupport, as the PLC languages name it.
using System.Collections.Generic;
namespace Siemens.Automation.DomainObject.ObjectFrameLegacy
{
    public interface ICoreToDomainObjectSupport
    {
        IEnumerable<ICoreToDomainObjectDescription> Descriptions { get; }
        Siemens.Automation.DomainObject.IDomainObject TryGetDomainObject(System.Type role, Siemens.Automation.ObjectFrame.ICoreObject coreObject);
    }
}
