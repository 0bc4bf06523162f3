// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.EditModes.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum EditModes
    {
        SelectAll,
        BeginEdit,
        PropertyPage,
        EmbeddedPropertyPage,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Modify = 4,
    }
}
