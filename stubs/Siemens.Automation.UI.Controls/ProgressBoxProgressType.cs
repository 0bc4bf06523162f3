// Stands in for the host framework's Siemens.Automation.UI.Controls enum ProgressBoxProgressType: a progress with steps, or a wait.
namespace Siemens.Automation.UI.Controls
{
    public enum ProgressBoxProgressType
    {
        Progress,
        Waiting
    }
}
