// Stands in for the host framework's Siemens.Automation.UI.Controls.InputMode: which characters a text box takes.
namespace Siemens.Automation.UI.Controls
{
    public enum InputMode
    {
        AllValid,
        Numeric,
        NumberOnly
    }
}
