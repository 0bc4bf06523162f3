// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IStructDataType, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IStructDataType
    {
        string Name { get; }
        bool IsDerivedFromCtsDataType { get; }
        ICtsDataType DerivedFromCtsDataType { get; }
        bool IsDerivedFromLibraryType { get; }
        ILibraryType DerivedFromLibraryType { get; }
        System.Collections.Generic.IReadOnlyList<IStructMember> Member { get; }
    }
}
