// Stands in for the DevExpress control library (no registry serves it): the handler of a tab control's
// page change.
namespace DevExpress.XtraTab
{
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);
}
