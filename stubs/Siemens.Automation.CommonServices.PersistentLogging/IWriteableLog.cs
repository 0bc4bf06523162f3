// Stand-in for the host framework: a persistent log that entries are written to; each write
// returns the entry (a scope that ends it when disposed). Opened or created by the log creator,
// which the log is disposed back to; a new log gets its category and icon.
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public interface IWriteableLog : System.IDisposable
    {
        ILogEntry Log(LogEntryData entry);

        LogCategory Category { get; set; }

        ImageResourceLocation Icon { get; set; }
    }
}
