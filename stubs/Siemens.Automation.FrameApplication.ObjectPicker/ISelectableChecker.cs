// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.ISelectableChecker:
// tells an object picker which objects may be chosen.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface ISelectableChecker
    {
        bool IsSelectable(object selectedObject);
    }
}
