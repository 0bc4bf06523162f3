// Stands in for the host framework's Siemens.Automation.YamlDotNetAdapter class YamlParser, as the PLC languages name it.
namespace Siemens.Automation.YamlDotNetAdapter
{
    public class YamlParser
    {
    }
}
