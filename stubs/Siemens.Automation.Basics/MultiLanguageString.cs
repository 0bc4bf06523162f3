// Stands in for the host framework's text in several languages (descriptions and tool tips of commands).
namespace Siemens.Automation.Basics
{
    public class MultiLanguageString
    {
    }
}
