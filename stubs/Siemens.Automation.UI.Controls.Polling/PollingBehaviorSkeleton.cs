// Stands in for the host framework's Siemens.Automation.UI.Controls.Polling class PollingBehaviorSkeleton, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls.Polling
{
    public class PollingBehaviorSkeleton
    {
    }
}
