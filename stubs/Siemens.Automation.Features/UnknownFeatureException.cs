// Stands in for the host framework's Siemens.Automation.Features exception UnknownFeatureException, as the PLC languages name it.
namespace Siemens.Automation.Features
{
    public class UnknownFeatureException : System.Exception
    {
    }
}
