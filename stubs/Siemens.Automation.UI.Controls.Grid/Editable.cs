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
        YesWithDropDownButtonVisible,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        NotEditable = 9,
    }
}
