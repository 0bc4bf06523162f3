// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IOMSOnlineEventProvider.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOMSOnlineEventProvider
    {
    }
}
