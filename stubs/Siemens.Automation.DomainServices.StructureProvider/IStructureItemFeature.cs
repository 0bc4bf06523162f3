// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface IStructureItemFeature, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureItemFeature
    {
        bool HasFeature(string feature);
    }
}
