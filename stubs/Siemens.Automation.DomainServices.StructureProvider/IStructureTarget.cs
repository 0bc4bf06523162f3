// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface IStructureTarget, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureTarget
    {
        /// <summary>The item at the name path (e.g. of a data member, as 073's data member finder asks); null where none is there.</summary>
        IStructureItem TryFindStructureItem(string namePath);
    }
}
