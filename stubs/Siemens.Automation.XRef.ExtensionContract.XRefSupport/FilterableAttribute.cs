// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.XRefSupport class FilterableAttribute:
// an attribute of the cross-reference's objects that its filters can test (the object type ...).
namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public sealed class FilterableAttribute
    {
    }
}
