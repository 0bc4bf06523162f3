// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker interface IObjectPicker: an object
// picker made for a picker context, holding the value the user selected.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface IObjectPicker
    {
        object SelectedValue { get; set; }
    }
}
