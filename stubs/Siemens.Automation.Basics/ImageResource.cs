// Stands in for the host framework's Siemens.Automation.Basics.ImageResource.
namespace Siemens.Automation.Basics
{
    public class ImageResource
    {
    }
}
