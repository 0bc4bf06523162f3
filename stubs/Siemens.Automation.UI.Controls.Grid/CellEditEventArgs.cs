// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellEditEventArgs.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellEditEventArgs : System.EventArgs
    {
        public CellEditEventArgs(EditModes editMode)
        {
            EditMode = editMode;
        }

        public EditModes EditMode { get; }
    }
}
