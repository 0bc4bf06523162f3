// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.ScopeSupport interface
// IXRefScopeSupport: what an extension offers to edit the scope of a cross-reference (the objects to search).
namespace Siemens.Automation.XRef.ExtensionContract.ScopeSupport
{
    public interface IXRefScopeSupport
    {
    }
}
