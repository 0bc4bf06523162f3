// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.XRefSupport interface
// IXRefResultMatching: whether a found reference is to be shown.
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public interface IXRefResultMatching
    {
        bool IsRelationMatching(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo);
    }
}
