// Stands in for the host framework's Siemens.Automation.DomainServices interface ICardReaderService, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public interface ICardReaderService
    {
        /// <summary>The card reader slot that holds the memory card of the online target.</summary>
        ICardReaderSlotInfo GetSlotInfo(ICoreObject onlineTarget);

        /// <summary>A watcher of the files in the slot, or null when none is available.</summary>
        ICardReaderFileSystemWatcher GetCardReaderFileSystemWatcher(ICardReaderSlotInfo slotInfo);
    }
}
