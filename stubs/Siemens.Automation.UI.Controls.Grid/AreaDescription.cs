// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.AreaDescription.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class AreaDescription
    {
    }
}
