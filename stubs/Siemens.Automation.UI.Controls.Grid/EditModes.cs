// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.EditModes.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum EditModes
    {
        SelectAll,
        BeginEdit,
        PropertyPage,
        EmbeddedPropertyPage
    }
}
