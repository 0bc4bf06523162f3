// Stand-in for the host framework: the button the user closed a Siemens.Automation.UI.Controls.MessageBox with.
namespace Siemens.Automation.UI.Controls
{
    public enum MessageBoxDialogResult
    {
        None,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }
}
