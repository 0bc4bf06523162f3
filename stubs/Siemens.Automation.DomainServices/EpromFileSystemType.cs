// Stands in for the host framework's Siemens.Automation.DomainServices enum EpromFileSystemType: the file system a memory
// card in a card reader slot carries (the safety online and load code pick the controller family by it).
namespace Siemens.Automation.DomainServices
{
    public enum EpromFileSystemType
    {
        Oms,
        TIA,
        S71500,
    }
}
