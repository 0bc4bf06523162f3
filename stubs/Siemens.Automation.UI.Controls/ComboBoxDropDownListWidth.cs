// Stands in for the host framework's Siemens.Automation.UI.Controls enum ComboBoxDropDownListWidth, as the PLC languages name it:
// how wide a combo box's open list is.
namespace Siemens.Automation.UI.Controls
{
    public enum ComboBoxDropDownListWidth
    {
        Standard,
        NormalList,
    }
}
