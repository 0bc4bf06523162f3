// Stands in for the host framework's Siemens.Automation.UI.Controls enum IconicButtonLayout, as the PLC languages name it:
// where an iconic button shows its icon and which states it draws.
namespace Siemens.Automation.UI.Controls
{
    public enum IconicButtonLayout
    {
        Right_DownAndOver,
    }
}
