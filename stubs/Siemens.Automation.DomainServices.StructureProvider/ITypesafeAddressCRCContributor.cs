// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface ITypesafeAddressCRCContributor, as the PLC languages name it.
using System.Collections.Generic;
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface ITypesafeAddressCRCContributor
    {
        ITypesafeAddressCRCContributor Parent { get; }
        IList<ITypesafeAddressCRCContributor> Children { get; }
        string Name { get; }
    }
}
