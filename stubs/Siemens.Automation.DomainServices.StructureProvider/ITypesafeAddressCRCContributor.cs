// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface ITypesafeAddressCRCContributor, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface ITypesafeAddressCRCContributor
    {
    }
}
