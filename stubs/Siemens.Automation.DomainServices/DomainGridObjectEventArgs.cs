// Stands in for the host framework's Siemens.Automation.DomainServices event data DomainGridObjectEventArgs, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public class DomainGridObjectEventArgs : System.EventArgs
    {
    }
}
