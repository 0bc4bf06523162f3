// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.IObjectPickerState:
// the state an object picker keeps between openings.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface IObjectPickerState
    {
    }
}
