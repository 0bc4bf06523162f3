// Stands in for the host framework's Siemens.Automation.UI.Controls.MessageBoxIcon.
namespace Siemens.Automation.UI.Controls
{
    public enum MessageBoxIcon
    {
        None,
        Information,
        Warning,
        Error,
        Question,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Asterisk = 5,
        Stop = 6,
    }
}
