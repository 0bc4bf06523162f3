// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging interface ILogCreator: opens a
// listed log to append to it, or creates a new one by name.
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public interface ILogCreator
    {
        IWriteableLog OpenLog(IReadableLog readableLog, bool readOnly);

        IWriteableLog CreateLog(string logName, bool readOnly);
    }
}
