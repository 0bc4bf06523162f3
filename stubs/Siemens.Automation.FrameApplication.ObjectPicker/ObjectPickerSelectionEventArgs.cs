// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker class ObjectPickerSelectionEventArgs:
// the object an object picker's tree selected.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class ObjectPickerSelectionEventArgs : System.EventArgs
    {
        public ObjectPickerSelectionEventArgs(object source, Siemens.Automation.Basics.Browsing.IBrowsable treeSelection)
        {
            Source = source;
            TreeSelection = treeSelection;
        }

        public object Source { get; }

        public Siemens.Automation.Basics.Browsing.IBrowsable TreeSelection { get; }
    }
}
