// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.DataSource interface IXRefDataCollector, as the PLC languages name it (the DLC that collects the cross-reference data).
namespace Siemens.Automation.XRef.ExtensionContract.DataSource
{
    public interface IXRefDataCollector
    {
    }
}
