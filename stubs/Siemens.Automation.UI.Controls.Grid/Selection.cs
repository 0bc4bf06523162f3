// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Selection.
using System.Linq;
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Selection
    {
        public System.Collections.Generic.List<AreaDescription> Areas { get; } = new System.Collections.Generic.List<AreaDescription>();
        public bool CheckRowSelected(System.Collections.Generic.IList<object> columnIdentifiers, System.Collections.Generic.IList<Column> columns) => columns.All(c => columnIdentifiers.Contains(c.Identifier));
    }
}
