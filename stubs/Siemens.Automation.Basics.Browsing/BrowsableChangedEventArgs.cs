// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableChangedEventArgs.
namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableChangedEventArgs : System.EventArgs
    {
    }
}
