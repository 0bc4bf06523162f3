// Stands in for the host framework's Siemens.Automation.Opns.Mapper class LanguageFeature, as the PLC languages name it.
namespace Siemens.Automation.Opns.Mapper
{
    public class LanguageFeature
    {
    }
}
