// Stands in for the host framework's Siemens.Automation.ObjectFrame exception CoreException, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public class CoreException : System.Exception
    {
    }
}
