// Stand-in for the host framework: Siemens.Automation.UI.Controls.PropertyViewControl class PropertyViewTreeEventArgs, the
// arguments of the property view's tree events (e.g. another node of the property pages selected).
namespace Siemens.Automation.UI.Controls.PropertyViewControl
{
    public class PropertyViewTreeEventArgs : System.EventArgs
    {
    }
}
