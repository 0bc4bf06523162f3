// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface IStructureRoot, as the PLC languages name it.
using System.Collections.Generic;
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureRoot : IStructureItem
    {
        bool TryResolveRelativeNamePath(IEnumerable<string> namePath, out IStructureItem item);
        /// <summary>Whether the root's descendants have valid generic addresses.</summary>
        IDescendantsAddressState DescendantsAddressState { get; }
        /// <summary>The item at the name path below the root; null where none is there.</summary>
        IStructureItem TryFindStructureItem(string namePathToRoot);
    }
}
