// Stand-in for the host framework: what an object picker offers for creating a new object.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class CreateNewObjectInfo
    {
    }
}
