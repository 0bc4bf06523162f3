// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging class LogEntryData, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public class LogEntryData
    {
    }
}
