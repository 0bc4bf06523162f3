// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.SelectEventArgs: the areas selected.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class SelectEventArgs : System.EventArgs
    {
        public SelectEventArgs(Selection selectedAreas)
        {
            SelectedAreas = selectedAreas;
        }

        public Selection SelectedAreas { get; }
    }
}
