// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Column.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Column
    {
        public object Identifier { get; set; }
    }
}
