// Stands in for the host framework's structure provider: an item of a structure (a member of a block
// interface).
using System.Collections.Generic;
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureItem : System.IServiceProvider
    {
        string Name { get; }
        TypeSystem.IDataType DataType { get; }
        IStructureItem Parent { get; }
        IReadOnlyList<IStructureItem> Children { get; }
        IStructureRoot Root { get; }
        IMLString Comment { get; }
        TypeSystem.IAccessiblity Access { get; }
        TypeSystem.IAbsoluteAddress AbsoluteAddress { get; }
        string GetQuotedNamePath();
    }
}
