// Stands in for the host framework's Siemens.Automation.FrameApplication.PropertyEditor.PropertyPageConfiguration.
namespace Siemens.Automation.FrameApplication.PropertyEditor
{
    public class PropertyPageConfiguration
    {
    }
}
