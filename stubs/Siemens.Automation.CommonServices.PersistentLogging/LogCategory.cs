// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging enum LogCategory: the kind of
// a persistent log, as the safety change history sets it and the safety release management reads it.
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public enum LogCategory
    {
        None,
        SystemLog,
        FChangeLog
    }
}
