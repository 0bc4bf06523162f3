// Stands in for the host framework's Siemens.Automation.CommonServices exception UserException, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public class UserException : System.Exception
    {
    }
}
