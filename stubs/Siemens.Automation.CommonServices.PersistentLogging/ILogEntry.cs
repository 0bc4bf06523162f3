// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging interface ILogEntry: an entry
// written to a persistent log; later entries name it as their parent. Disposing it ends the entry.
using System;

namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public interface ILogEntry : IDisposable
    {
    }
}
