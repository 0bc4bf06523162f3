// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainGridObjectHierarchy: a
// grid object that is a node of the grid's tree (its rows expand and collapse).
namespace Siemens.Automation.DomainServices
{
    public interface IDomainGridObjectHierarchy
    {
        bool IsExpanded { get; set; }
    }
}
