// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineBackupProvider interface IOnlineBackupProvider.
namespace Siemens.Automation.DomainServices.OnlineBackupProvider
{
    public interface IOnlineBackupProvider
    {
        /// <summary>The block list of a backup taken from a controller (the backup's core object).</summary>
        System.Collections.Generic.IEnumerable<IBackupBlock> GetBackupBlocks(Siemens.Automation.ObjectFrame.ICoreObject onlineBackup);
    }
}
