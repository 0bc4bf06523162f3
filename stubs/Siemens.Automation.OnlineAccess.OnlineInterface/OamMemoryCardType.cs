// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamMemoryCardType, as the safety
// online access names it: the kind of memory card in a card reader slot.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamMemoryCardType
    {
        Unknown,
        MemoryCardMCUeprom,
        MemoryCardMCCeprom,
        MemoryCardEMCeprom,
    }
}
