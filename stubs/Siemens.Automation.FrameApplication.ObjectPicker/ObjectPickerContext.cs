// Stand-in for the host framework: the context an object picker is opened with (what it shows and
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    // its state); pickers derive their own.
    public class ObjectPickerContext
    {
    }
}
