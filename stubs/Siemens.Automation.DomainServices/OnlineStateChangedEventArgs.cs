// Stands in for the host framework's Siemens.Automation.DomainServices event data OnlineStateChangedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public class OnlineStateChangedEventArgs : System.EventArgs
    {
    }
}
