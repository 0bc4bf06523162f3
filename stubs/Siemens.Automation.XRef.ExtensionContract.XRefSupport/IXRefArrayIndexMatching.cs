// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.XRefSupport interface
// IXRefArrayIndexMatching: whether the array indexes of a found object match those searched for.
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public interface IXRefArrayIndexMatching
    {
        FilterMatch IsIndexFilterMatching(IXRefHierarchyObject searchObject, IXRefHierarchyObject matchingCandidate);
    }
}
