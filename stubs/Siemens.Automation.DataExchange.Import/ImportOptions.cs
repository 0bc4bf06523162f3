// Stands in for the host framework's Siemens.Automation.DataExchange.Import class ImportOptions, as the PLC languages name it.
namespace Siemens.Automation.DataExchange.Import
{
    public class ImportOptions
    {
    }
}
