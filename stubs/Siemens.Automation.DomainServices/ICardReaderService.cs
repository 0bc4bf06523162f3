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

        /// <summary>Opens the drive of the memory card of a classic device in the card reader slot of the object.</summary>
        Siemens.Automation.OnlineAccess.OnlineInterface.IEpromS7BlocksDrive GetDrive(ICoreObject cardReaderObject);

        void CloseDrive(Siemens.Automation.OnlineAccess.OnlineInterface.IEpromS7BlocksDrive drive);

        /// <summary>Opens a session to the memory card of a device in the card reader slot of the object.</summary>
        Siemens.Automation.OMSPlus.Managed.ClientSession GetSession(ICoreObject cardReaderObject);

        void CloseSession(Siemens.Automation.OMSPlus.Managed.ClientSession session);

        /// <summary>Opens a session on a snapshot of the memory card's store (read from the card's drive), in the card reader slot of the object.</summary>
        Siemens.Automation.OMSPlus.Managed.ClientSession GetSessionSnapshot(ICoreObject cardReaderObject);

        void CloseSessionSnapshot(Siemens.Automation.OMSPlus.Managed.ClientSession session);

        event System.EventHandler<CardReaderDriveFormattedEventArgs> CardReaderDriveFormatted;

        event System.EventHandler<CardReaderDrivePluggedEventArgs> CardReaderDrivePlugged;

        /// <summary>The card reader in use, or null when no card reader is active.</summary>
        ICoreObject ActiveCardReader { get; }
    }
}
