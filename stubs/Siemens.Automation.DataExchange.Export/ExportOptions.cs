// Stands in for the host framework's Siemens.Automation.DataExchange.Export enum ExportOptions, as the PLC languages name it:
// what an export writes besides the set values (defaults, read-only values).
namespace Siemens.Automation.DataExchange.Export
{
    [System.Flags]
    public enum ExportOptions
    {
        None = 0,
        WithDefaults = 1,
        WithReadOnly = 2,
    }
}
