// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.ObjectPickerTreeOption:
// whether an object picker shows its tree, and whether the tree can be used.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    [System.Flags]
    public enum ObjectPickerTreeOption
    {
        None = 0,
        Visible = 1,
        Enabled = 2,
        AllEnabled = Visible | Enabled,
        Default = 4,
        ExpandAll = 8,

        /// <summary>The picker shows no tree (as None).</summary>
        ShowTreeNever = None,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        NavigationView = 16,
        RelationBrowser = 32,
    }
}
