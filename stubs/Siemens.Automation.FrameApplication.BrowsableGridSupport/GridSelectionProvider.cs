// Stand-in for the host framework: the selection of a browsable grid for its commands: the rows selected in the
// grid's body, kept up to date as the body's selection changes.
using System.Collections;
using System.Linq;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class GridSelectionProvider : LocalSelectionProvider
    {
        public GridSelectionProvider(object grid)
        {
            Grid = grid;
            var body = Body;
            if (body != null)
            {
                body.SelectionManager.Select += (sender, e) => SetSelectedComponents(SelectedRows(body));
                SetSelectedComponents(SelectedRows(body));
            }
        }

        /// <summary>The grid whose selection this provides.</summary>
        public object Grid { get; }

        private Siemens.Automation.UI.Controls.Grid.IGrid Body
        {
            get
            {
                var grid = Grid as Siemens.Automation.UI.Controls.Grid.IGrid;
                return (grid as Siemens.Automation.UI.Controls.Grid.Grid)?.Body ?? grid;
            }
        }

        /// <summary>The rows selected in the body, each once, in the order selected.</summary>
        private static ICollection SelectedRows(Siemens.Automation.UI.Controls.Grid.IGrid body)
        {
            return body.SelectionManager.Selection.SelectMany(area => area.RowIdentifiers).Distinct().ToList();
        }
    }
}
