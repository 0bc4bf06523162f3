// Stands in for the host framework's Siemens.Automation.DomainObject interface IDomainObjectProvider, as the PLC languages name it.
using System;
namespace Siemens.Automation.DomainObject
{
    public interface IDomainObjectProvider
    {
        IDomainObject TryGet( Type role, DomainEntityId domainEntityId);
    }
}
