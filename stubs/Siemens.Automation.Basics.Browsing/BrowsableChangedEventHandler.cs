// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableChangedEventHandler.
namespace Siemens.Automation.Basics.Browsing
{
    public delegate void BrowsableChangedEventHandler(object sender, System.EventArgs e);
}
