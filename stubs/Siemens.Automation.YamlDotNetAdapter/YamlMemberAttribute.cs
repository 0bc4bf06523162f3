// Stands in for the host framework's Siemens.Automation.YamlDotNetAdapter attribute YamlMemberAttribute, as the PLC languages name it.
namespace Siemens.Automation.YamlDotNetAdapter
{
    public class YamlMemberAttribute : System.Attribute
    {
    }
}
