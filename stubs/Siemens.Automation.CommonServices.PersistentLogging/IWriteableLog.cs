// Stand-in for the host framework: a persistent log that entries are written to; each write
// returns a scope that ends the entry when disposed.
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public interface IWriteableLog
    {
        System.IDisposable Log(LogEntryData entry);
    }
}
