// Stands in for the host framework's Siemens.Automation.FrameApplication.PropertyEditor interface IPvcContentDescription, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.PropertyEditor
{
    public interface IPvcContentDescription
    {
    }
}
