// Stand-in for the host framework: a persistent log that entries are written to; each write
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    // returns a scope that ends the entry when disposed.
    public interface IWriteableLog
    {
        System.IDisposable Log(LogEntryData entry);
    }
}
