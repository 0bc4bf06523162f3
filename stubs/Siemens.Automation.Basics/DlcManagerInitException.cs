// Stand-in for the host framework: Siemens.Automation.Basics exception DlcManagerInitException, raised when a DLC
// cannot be initialized while the DLC manager loads it.
namespace Siemens.Automation.Basics
{
    public class DlcManagerInitException : System.Exception
    {
        public DlcManagerInitException()
        {
        }

        public DlcManagerInitException(string message) : base(message)
        {
        }
    }
}
