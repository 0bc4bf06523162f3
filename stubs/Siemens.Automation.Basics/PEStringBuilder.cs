// Stands in for the host framework's Siemens.Automation.Basics.PEStringBuilder.
namespace Siemens.Automation.Basics
{
    public class PEStringBuilder
    {
    }
}
