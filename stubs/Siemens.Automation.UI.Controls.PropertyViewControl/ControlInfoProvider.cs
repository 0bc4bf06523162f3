// Stands in for the host framework's Siemens.Automation.UI.Controls.PropertyViewControl delegate ControlInfoProvider: what
// a property view calls with a control it created, to fill it (tool tip, icon, handlers).
namespace Siemens.Automation.UI.Controls.PropertyViewControl
{
    public delegate void ControlInfoProvider(System.Windows.Forms.Control control);
}
