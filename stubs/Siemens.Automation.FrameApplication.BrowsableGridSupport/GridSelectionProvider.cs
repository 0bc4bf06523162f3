// Stand-in for the host framework: the selection of a browsable grid for its commands.
using System.Linq;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class GridSelectionProvider : Siemens.Automation.CommonServices.ILocalSelectionProvider
    {
        public GridSelectionProvider(object grid)
        {
            Grid = grid;
        }

        /// <summary>The grid whose selection this provides.</summary>
        public object Grid { get; }

        /// <summary>The rows selected in the grid's body, each once, in the order selected.</summary>
        public System.Collections.ICollection GetSelectedComponents()
        {
            var selected = new System.Collections.ArrayList();
            var grid = Grid as Siemens.Automation.UI.Controls.Grid.IGrid;
            var body = (grid as Siemens.Automation.UI.Controls.Grid.Grid)?.Body ?? grid;
            if (body != null)
                foreach (var area in body.SelectionManager.Selection)
                    foreach (var row in area.RowIdentifiers)
                        if (!selected.Contains(row))
                            selected.Add(row);
            return selected;
        }

        public event System.EventHandler SelectionChanged;

        public bool GetComponentSelected(object component) => GetSelectedComponents().Cast<object>().Contains(component);

        public bool IsTypeSelected(System.Type type) => GetSelectedComponents().Cast<object>().Any(type.IsInstanceOfType);

        public object PrimarySelection => GetSelectedComponents().Cast<object>().FirstOrDefault();

        public int SelectionCount => GetSelectedComponents().Count;

        public object WorkedOnObject => PrimarySelection;

        /// <summary>Selects the rows of the given components (whole rows) in the grid's body.</summary>
        public void SetSelectedComponents(System.Collections.ICollection components)
        {
            var grid = Grid as Siemens.Automation.UI.Controls.Grid.IGrid;
            var body = (grid as Siemens.Automation.UI.Controls.Grid.Grid)?.Body ?? grid;
            if (body == null)
                return;
            body.SelectionManager.ClearSelection();
            if (components != null && components.Count > 0)
                body.SelectionManager.CreateSelection(null, components.Cast<object>().ToArray(), true);
            SelectionChanged?.Invoke(this, System.EventArgs.Empty);
        }

    }
}
