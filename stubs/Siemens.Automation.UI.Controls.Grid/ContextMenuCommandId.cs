// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ContextMenuCommandId: the commands of a grid's context menu.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum ContextMenuCommandId
    {
        Cut,
        Copy,
        Paste,
        Delete,
        Undo,
        Start,
        CopaConverter,
        ClearWithFormulas,
        CutColumn,
        CopyCurrentColumn,
        CopyName,
        NewGroup,
        RemoveFromGroup,
        Min,
        Max,
        Align
    }
}
