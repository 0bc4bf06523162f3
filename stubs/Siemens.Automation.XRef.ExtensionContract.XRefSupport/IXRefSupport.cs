// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.XRefSupport interface IXRefSupport:
// the cross-reference support of one kind of object, as an extension's factory creates it.
namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public interface IXRefSupport
    {
    }
}
