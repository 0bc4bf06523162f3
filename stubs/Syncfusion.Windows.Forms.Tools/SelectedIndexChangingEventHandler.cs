// Stands in for the Syncfusion control library (no registry serves it): handles
// TabControlAdv.SelectedIndexChanging.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void SelectedIndexChangingEventHandler(object sender, SelectedIndexChangingEventArgs args);
}
