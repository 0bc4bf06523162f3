// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainGridObjectFactory, as the PLC languages name it.
using Siemens.Automation.Basics.Browsing;
namespace Siemens.Automation.DomainServices
{
    public interface IDomainGridObjectFactory
    {
        object CreateSortCondition(SortOrder[] sortOrders, object context, string policy);
        IDomainGridObjectCollection GetRootItems(object context, string policy, IDomainGridObjectCollectionContext domainGridContext);
        void Initialize(string policy);
        bool IsResponsibleForItem(IDomainGridObject item);
        IDomainGridObject Lookup(object context, object id);
    }
}
