// Stands in for the host framework's Siemens.Automation.Basics exception DlcManagerException, as the PLC languages name it.
namespace Siemens.Automation.Basics
{
    public class DlcManagerException : System.Exception
    {
        public DlcManagerException()
        {
        }

        public DlcManagerException(string message) : base(message)
        {
        }
    }
}
