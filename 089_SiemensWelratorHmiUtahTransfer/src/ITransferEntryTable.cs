using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// <see cref="ITransferEntryTable"/> interface.
    /// </summary>
    public interface ITransferEntryTable
    {
        /// <summary>
        /// Gets a value indicating whether the auto discovery is enabled.
        /// </summary>
        bool AutoMode { get; }

        /// <summary>
        /// Gets the transfer entry table.
        /// </summary>
        List<ITransferEntry> EntryTable { get; }

        /// <summary>
        /// Creates an entry.
        /// </summary>
        void CreateEntry();

        /// <summary>
        /// Destroyes an entry.
        /// </summary>
        void DestroyEntry();
    }
}
