// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker class ObjectPickerManager.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class ObjectPickerManager
    {
    }
}
