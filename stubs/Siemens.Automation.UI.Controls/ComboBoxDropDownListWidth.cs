// Stands in for the host framework's Siemens.Automation.UI.Controls enum ComboBoxDropDownListWidth, as the PLC languages name it:
// how wide a combo box opens its list.
namespace Siemens.Automation.UI.Controls
{
    public enum ComboBoxDropDownListWidth
    {
        Default,
        Standard,
        NormalList,
        AutoSize,
        Auto,
        FIT,
    }
}
