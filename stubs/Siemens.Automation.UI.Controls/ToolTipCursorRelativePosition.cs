// Stands in for the host framework's Siemens.Automation.UI.Controls enum ToolTipCursorRelativePosition, as the PLC languages
// name it: where a tooltip shows relative to the cursor.
namespace Siemens.Automation.UI.Controls
{
    public enum ToolTipCursorRelativePosition
    {
        Bottom,
        South,
        BelowRight,
        TopRight,
        UnderCursor,
        Right,
        BelowRectangle,
    }
}
