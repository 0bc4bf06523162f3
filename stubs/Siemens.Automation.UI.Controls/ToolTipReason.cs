// Stand-in for the host framework: Siemens.Automation.UI.Controls enum ToolTipReason, why a control asks for a
// tooltip: to show it (the mouse rests or moves over an item, a tip is wanted) or to open the help topic it links to.
namespace Siemens.Automation.UI.Controls
{
    public enum ToolTipReason
    {
        None,
        Show,
        MouseOver,
        MouseHover,
        Tip,
        OpenHelpTopic,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AppearRequested = 6,
    }
}
