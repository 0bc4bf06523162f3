// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface: the notifications of a job item
// (ClientInfo of a control-and-monitor item): values polled, values changed.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamClientInfo
    {
        IOamInfoCallbacks OnlinePoll { get; }

        IOamInfoCallbacks OnlineChange { get; }
    }
}
