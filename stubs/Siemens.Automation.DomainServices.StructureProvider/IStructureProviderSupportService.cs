// Stand-in for the host framework: Siemens.Automation.DomainServices.StructureProvider interface
// IStructureProviderSupportService, the service that gives a structure item the generic properties of the structure
// provider, as an extender of the item's property container.
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureProviderSupportService
    {
        IPropertyContainerExtender CreatePropertyContainerExtender(IStructureItem item, IPropertyContainer propertyContainer);
    }
}
