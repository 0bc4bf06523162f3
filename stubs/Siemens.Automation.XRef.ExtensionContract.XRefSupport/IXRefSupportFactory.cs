// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.XRefSupport interface IXRefSupportFactory, as the PLC languages name it.
namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public interface IXRefSupportFactory
    {
    }
}
