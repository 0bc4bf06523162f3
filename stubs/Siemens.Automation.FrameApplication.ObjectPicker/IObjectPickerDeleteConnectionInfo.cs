// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.IObjectPickerDeleteConnectionInfo:
// whether an object picker offers to delete the connection it shows.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface IObjectPickerDeleteConnectionInfo
    {
        bool IsAvailable { get; }
    }
}
