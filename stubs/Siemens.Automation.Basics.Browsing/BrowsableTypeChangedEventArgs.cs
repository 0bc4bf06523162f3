// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableTypeChangedEventArgs.
namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableTypeChangedEventArgs : System.EventArgs
    {
    }
}
