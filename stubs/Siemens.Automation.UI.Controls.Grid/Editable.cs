// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Editable: how a painter shows
// that its cell can be edited.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum Editable
    {
        Yes,
        No,
        Editable,
        EditableSynchronized,
        ReadOnly,
        ReadonlyRestrictedEdit,
        Hidden,
        Transfer,
        YesWithDropDownButtonVisible
    }
}
