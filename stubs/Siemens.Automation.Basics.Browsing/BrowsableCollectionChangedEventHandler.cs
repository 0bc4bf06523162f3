// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableCollectionChangedEventHandler.
namespace Siemens.Automation.Basics.Browsing
{
    public delegate void BrowsableCollectionChangedEventHandler(object sender, BrowsableCollectionChangedEventArgs e);
}
