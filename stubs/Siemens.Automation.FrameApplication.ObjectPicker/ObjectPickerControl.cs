// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker control ObjectPickerControl: the
// control that shows an object picker, with its OK and Cancel buttons (the framework calls the button hooks).
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class ObjectPickerControl : System.Windows.Forms.UserControl
    {
        public ObjectPickerControl(IObjectPicker objectPickerInterface)
        {
            ObjectPickerInterface = objectPickerInterface;
        }

        public IObjectPicker ObjectPickerInterface { get; }

        /// <summary>Whether the control shows its OK and Cancel area.</summary>
        public bool AcknowledgeArea { get; set; }

        /// <summary>Raised when an object of the picker's tree is double clicked.</summary>
        public event System.EventHandler<ObjectPickerSelectionEventArgs> TreeDoubleClick;

        /// <summary>Raised when Enter is pressed on an object of the picker's tree.</summary>
        public event System.EventHandler<ObjectPickerSelectionEventArgs> TreeEnterKeyPressed;

        protected virtual void OnOkButton(object sender, System.EventArgs e)
        {
        }

        protected virtual void OnCancelButton(object sender, System.EventArgs e)
        {
        }
    }
}
