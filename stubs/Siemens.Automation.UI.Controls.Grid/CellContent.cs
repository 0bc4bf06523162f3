// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellContent.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellContent
    {
        public Siemens.Automation.Basics.DataBinding.IPropertyAdapter PropertyAdapter { get; set; }
    }
}
