using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    ///  This interface provides access to a writeable log entry.
    /// </summary>
    [PublicUse]
    public interface ILogLink
    {
        /// <summary>
        /// The writable log entry.
        /// </summary>
        IWriteableLog WritableLog { get; }
    }
}
