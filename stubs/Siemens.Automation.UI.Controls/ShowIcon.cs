// Stand-in for the host framework: when a button shows its icon.
namespace Siemens.Automation.UI.Controls
{
    public enum ShowIcon
    {
        Always,
        Disabled,
        HideIfDisabled
    }
}
