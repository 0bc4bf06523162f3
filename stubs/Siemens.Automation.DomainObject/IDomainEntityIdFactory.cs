// Stands in for the host framework's Siemens.Automation.DomainObject interface IDomainEntityIdFactory, as the PLC languages name it.
using Siemens.Automation.Basics;

namespace Siemens.Automation.DomainObject
{
    public interface IDomainEntityIdFactory
    {
        /// <summary>The id of the entity the given provider DLC knows by the given data.</summary>
        DomainEntityId Create<T>(IWorkingContext workingContext, string providerServiceId, T data);
    }
}
