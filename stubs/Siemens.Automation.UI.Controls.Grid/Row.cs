// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Row.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Row : ContainerCell
    {
        public object Identifier { get; set; }
    }
}
