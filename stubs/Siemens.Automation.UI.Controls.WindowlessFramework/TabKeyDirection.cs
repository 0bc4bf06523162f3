// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework enum TabKeyDirection: the
// direction the tab key moved the focus in (the PLC languages name no member).
namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public enum TabKeyDirection
    {
    }
}
