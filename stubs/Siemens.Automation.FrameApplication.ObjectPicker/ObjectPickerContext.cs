// Stand-in for the host framework: the context an object picker is opened with (what it shows and
// its state); pickers derive their own.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class ObjectPickerContext
    {
    }
}
