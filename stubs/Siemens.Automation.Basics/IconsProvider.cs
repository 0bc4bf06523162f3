// Stands in for the host framework's Siemens.Automation.Basics.IconsProvider.
namespace Siemens.Automation.Basics
{
    public class IconsProvider
    {
    }
}
