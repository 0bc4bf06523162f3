// Stands in for the host framework's Siemens.Automation.UI.Dpi.DpiAwarenessHelper.
namespace Siemens.Automation.UI.Dpi
{
    public static class DpiAwarenessHelper
    {
    }
}
