// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.IObjectPickerState:
// the state an object picker keeps between openings.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface IObjectPickerState
    {
        /// <summary>The object picked last, shown selected when the picker opens again.</summary>
        Siemens.Automation.Basics.Browsing.IBrowsable LastSelection { get; set; }
    }
}
