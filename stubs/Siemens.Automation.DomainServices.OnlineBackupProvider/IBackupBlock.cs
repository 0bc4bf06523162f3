// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineBackupProvider interface IBackupBlock: one
// block of a backup taken from a controller, by its block type code and number (e.g. 11 and 99 for the SDB99).
namespace Siemens.Automation.DomainServices.OnlineBackupProvider
{
    public interface IBackupBlock
    {
        int BlockType { get; }

        int BlockNumber { get; }
    }
}
