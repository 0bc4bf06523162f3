// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainGridObjectCollectionContext, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IDomainGridObjectCollectionContext
    {
        /// <summary>The domain grid that shows the collection (a DomainGrid.IDomainGrid); null while none does.</summary>
        object AssociatedDomainGrid { get; }

        /// <summary>The collection the context belongs to.</summary>
        IDomainGridObjectCollection ParentCollection { get; }
    }
}
