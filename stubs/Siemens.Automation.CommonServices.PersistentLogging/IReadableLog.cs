// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging interface IReadableLog: a
// persistent log file the log list provider offers, by its file name.
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public interface IReadableLog
    {
        string Filename { get; }
    }
}
