// Stands in for the DevExpress control library (no registry serves it): the handler of a click on a bar item.
namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
}
