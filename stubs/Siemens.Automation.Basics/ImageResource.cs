// Stands in for the host framework's Siemens.Automation.Basics.ImageResource.
namespace Siemens.Automation.Basics
{
    public class ImageResource
    {
        public bool IsValid => Image != null;
        public System.Drawing.Image Image { get; set; }
    }
}
