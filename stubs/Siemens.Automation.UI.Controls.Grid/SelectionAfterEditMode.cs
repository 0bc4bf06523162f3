// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.SelectionAfterEditMode: which cell a
// grid selects after an edit.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum SelectionAfterEditMode
    {
        KeepCell
    }
}
