// Stands in for the host framework's Siemens.Automation.DomainObject interface IDomainToCoreObjectMapper, as the PLC languages name it.
namespace Siemens.Automation.DomainObject
{
    public interface IDomainToCoreObjectMapper
    {
        /// <summary>The core object behind the domain object; null where it has none.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject TryGetCoreObject<TDomainObject>(TDomainObject domainObject);
    }
}
