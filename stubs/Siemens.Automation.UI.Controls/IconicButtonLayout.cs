// Stands in for the host framework's Siemens.Automation.UI.Controls enum IconicButtonLayout: what an iconic button shows.
namespace Siemens.Automation.UI.Controls
{
    public enum IconicButtonLayout
    {
        Default,
        IconAndText,
        IconOnly,
        OnlyText,
        ImageTop,
        Right,
        IconStringBasedButton,
        Right_DownAndOver = 7,
    }
}
