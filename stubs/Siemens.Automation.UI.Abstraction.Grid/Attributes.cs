// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.Attributes: the look of a grid view.
namespace Siemens.Automation.UI.Abstraction.Grid
{
    public class Attributes
    {
        public RowHeaderStyle RowHeaderStyle { get; set; }
        public DisplayStyle DisplayStyle { get; set; }
    }
}
