// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.ContainerLogic interface
// IQueryableContainerResolver: a container the cross-reference queries as a whole, through one query object.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    public interface IQueryableContainerResolver
    {
        IXRefHierarchyObject GetQueryObject(IBrowsable browsable);
    }
}
