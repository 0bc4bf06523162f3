// Stands in for the host framework's Siemens.Automation.Basics.Extensions class BasicsExtensions, as the PLC languages name it.
namespace Siemens.Automation.Basics.Extensions
{
    public class BasicsExtensions
    {
    }
}
