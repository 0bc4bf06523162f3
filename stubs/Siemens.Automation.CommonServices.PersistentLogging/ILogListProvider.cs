// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging interface ILogListProvider: the
// service (loaded by its DLC name) that lists the persistent log files one can read.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public interface ILogListProvider
    {
        IEnumerable<IReadableLog> Items { get; }
    }
}
