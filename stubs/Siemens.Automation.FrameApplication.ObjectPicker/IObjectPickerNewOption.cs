// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.IObjectPickerNewOption:
// whether an object picker offers to create a new object.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface IObjectPickerNewOption
    {
        bool IsAvailable { get; }
    }
}
