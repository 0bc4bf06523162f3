// Stands in for the host framework's Siemens.Automation.DomainServices interface ICardReaderSlotInfo: the slot of a card
// reader that holds the memory card of an online target, as the card reader service hands it out.
namespace Siemens.Automation.DomainServices
{
    public interface ICardReaderSlotInfo
    {
        /// <summary>The drive the card in the slot is mounted as (for example "E:").</summary>
        string DriveLetter { get; }

        /// <summary>Whether the card in the slot is write protected.</summary>
        bool IsReadOnly { get; }

        /// <summary>The serial number of the memory card in the slot (empty where it has none).</summary>
        string SerialNumber { get; }

        /// <summary>The file system of the memory card in the slot.</summary>
        EpromFileSystemType FileSystemType { get; }

        /// <summary>The kind of the memory card in the slot.</summary>
        Siemens.Automation.OnlineAccess.OnlineInterface.OamMemoryCardType MemoryCardType { get; }
    }
}
