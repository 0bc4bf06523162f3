// Stands in for the host framework's Siemens.Automation.UI.Dpi.ZoomMode: which way a size is scaled between logical units
// (96 DPI) and the display.
namespace Siemens.Automation.UI.Dpi
{
    public enum ZoomMode
    {
        FromLogic,
        ToLogic
    }
}
