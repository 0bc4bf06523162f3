// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IStructureItemIndexed, as the PLC languages name it.
using System.Collections.Generic;
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IStructureItemIndexed
    {
        IReadOnlyList<int> Indices { get; }
    }
}
