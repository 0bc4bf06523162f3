// Stand-in for the host framework: when a button shows its icon.
namespace Siemens.Automation.UI.Controls
{
    public enum ShowIcon
    {
        Always,
        Disabled,
        HideIfDisabled,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Left = 3,
        OnlyIcon = 4,
    }
}
