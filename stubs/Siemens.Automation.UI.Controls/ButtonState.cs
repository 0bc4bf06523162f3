// Stands in for the host framework's Siemens.Automation.UI.Controls.ButtonState: how a button drawn in a
// control looks.
namespace Siemens.Automation.UI.Controls
{
    public enum ButtonState
    {
        Normal = 0,
        Pressed = 1,
        Enabled = 2,
        Disabled = 3
    }
}
