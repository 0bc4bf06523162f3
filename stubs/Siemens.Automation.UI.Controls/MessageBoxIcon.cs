// Stands in for the host framework's Siemens.Automation.UI.Controls.MessageBoxIcon.
namespace Siemens.Automation.UI.Controls
{
    public enum MessageBoxIcon
    {
        None,
        Information,
        Warning,
        Error,
        Question
    }
}
