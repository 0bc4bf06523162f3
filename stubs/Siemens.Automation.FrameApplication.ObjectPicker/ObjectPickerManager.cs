// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker class ObjectPickerManager: makes the
// object picker of a picker context (here one that only holds the selected value).
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class ObjectPickerManager
    {
        private static readonly ObjectPickerManager s_Instance = new ObjectPickerManager();

        public static ObjectPickerManager Instance()
        {
            return s_Instance;
        }

        public IObjectPicker GetObjectPicker(IObjectPickerContext context, Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            return new ObjectPicker();
        }

        private sealed class ObjectPicker : IObjectPicker
        {
            public object SelectedValue { get; set; }
        }
    }
}
