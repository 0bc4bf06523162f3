// Stands in for the host framework's Siemens.Automation.Basics.MultiLanguageString.
namespace Siemens.Automation.Basics
{
    public class MultiLanguageString
    {
    }
}
