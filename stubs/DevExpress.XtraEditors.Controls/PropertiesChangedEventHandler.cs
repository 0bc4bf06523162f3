// Stands in for the DevExpress control library (no registry serves it): the handler of a change to an
// editor's settings or to one of its items.
namespace DevExpress.XtraEditors.Controls
{
    public delegate void PropertiesChangedEventHandler(object sender, PropertiesChangedEventArgs e);
}
