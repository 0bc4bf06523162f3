// Stands in for the host framework's Siemens.Automation.DataExchange.Export class ExportOptions, as the PLC languages name it.
namespace Siemens.Automation.DataExchange.Export
{
    public class ExportOptions
    {
    }
}
