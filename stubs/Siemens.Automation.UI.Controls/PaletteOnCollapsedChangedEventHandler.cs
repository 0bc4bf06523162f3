// Stands in for the host framework's Siemens.Automation.UI.Controls event handler PaletteOnCollapsedChangedEventHandler, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public delegate void PaletteOnCollapsedChangedEventHandler(object sender, System.EventArgs e);
}
