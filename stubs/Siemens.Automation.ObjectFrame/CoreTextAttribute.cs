// Stands in for the host framework's Siemens.Automation.ObjectFrame.CoreTextAttribute.
namespace Siemens.Automation.ObjectFrame
{
    public class CoreTextAttribute
    {
    }
}
