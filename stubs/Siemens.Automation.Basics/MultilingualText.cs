// Stands in for the host framework's Siemens.Automation.Basics.MultilingualText.
namespace Siemens.Automation.Basics
{
    public class MultilingualText
    {
    }
}
