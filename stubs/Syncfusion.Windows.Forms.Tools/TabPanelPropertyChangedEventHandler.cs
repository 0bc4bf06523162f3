// Stands in for the Syncfusion control library (no registry serves it): handles
// TabPanelData.PropertyChanged.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void TabPanelPropertyChangedEventHandler(ITabPanelData sender, TabPanelPropertyChangedEventArgs e);
}
