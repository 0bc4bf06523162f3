// Stand-in for the host framework: supplies the object picker's name column for an object.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface INameColumnInfo
    {
    }
}
