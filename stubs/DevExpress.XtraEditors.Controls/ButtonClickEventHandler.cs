// Stands in for the DevExpress control library (no registry serves it): the handler of an editor button
// being clicked or released.
namespace DevExpress.XtraEditors.Controls
{
    public delegate void ButtonClickEventHandler(object sender, ButtonClickEventArgs e);
}
