// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface ICtsDataType, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface ICtsDataType
    {
        string Name { get; }
        string Scope { get; }
        string Target { get; }
    }
}
