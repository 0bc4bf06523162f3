// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.EditEventHandler: handles the end of a cell edit.
namespace Siemens.Automation.UI.Controls.Grid
{
    public delegate void EditEventHandler(object sender, EditEventArgs e);
}
