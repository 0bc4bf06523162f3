// Stands in for the host framework's Siemens.Automation.Basics.DataBinding class ErrorDescription, as the PLC languages name it.
namespace Siemens.Automation.Basics.DataBinding
{
    public class ErrorDescription
    {
    }
}
