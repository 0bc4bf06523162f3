// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.ContainerLogic interface
// IParentResolver: gives the parent of a cross-reference object (a member's enclosing member).
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    public interface IParentResolver
    {
        IXRefHierarchyObject GetParent(IXRefHierarchyObject element);
    }
}
