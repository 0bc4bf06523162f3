// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.ObjectPickerUITypeEditor: the type editor
// of a property chosen in an object picker; it shows a drop-down in which the picker is shown.
using System.ComponentModel;
using System.Drawing.Design;

namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class ObjectPickerUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.DropDown;
    }
}
