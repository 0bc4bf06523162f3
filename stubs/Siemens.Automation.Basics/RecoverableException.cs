// Stands in for the host framework's Siemens.Automation.Basics.RecoverableException.
namespace Siemens.Automation.Basics
{
    public class RecoverableException : System.Exception
    {
    }
}
