// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineBackupProvider interface IOnlineBackupProvider.
namespace Siemens.Automation.DomainServices.OnlineBackupProvider
{
    public interface IOnlineBackupProvider
    {
    }
}
