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
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Left = 7,
        RightBottom = 8,
    }
}
