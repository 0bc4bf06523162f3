// Stands in for the host framework's Siemens.Automation.FrameApplication.PropertyViewInfoFactory.
namespace Siemens.Automation.FrameApplication
{
    public static class PropertyViewInfoFactory
    {
    }
}
