// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.XRefSupport enum
// XRefRuleApplicationPoint: the role (source or referenced object) a filter rule is applied to.
namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public enum XRefRuleApplicationPoint
    {
    }
}
