// Stands in for the host framework's Siemens.Automation.Basics.Extension interface IHwcnOpennessNavigationExtension, as the PLC languages name it.
namespace Siemens.Automation.Basics.Extension
{
    public interface IHwcnOpennessNavigationExtension
    {
    }
}
